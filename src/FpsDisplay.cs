/*
 * Shows a frames-per-second figure in the Text on this object, refreshed every updateInterval
 * seconds and tinted red below 10, yellow below 30 and green otherwise.
 */
using UnityEngine.UI;
using UnityEngine;

public class FpsDisplay : MonoBehaviour
{
	public float updateInterval = 0.5f;
	private float accum = 0f;
	private int frames = 0;
	private float timeleft;

	void Start()
	{
		if(!GetComponent<Text>())
		{
			enabled = false;
			return;
		}
		timeleft = updateInterval;
	}

	void Update()
	{
		this.timeleft -= Time.deltaTime;
		// Each frame adds its instantaneous rate scaled by timeScale; at 60 fps and timeScale 1,
		// half a second adds about 30 entries of 60, which average to 60.
		this.accum += Time.timeScale/Time.deltaTime;
		++frames;

		// Interval ended - update GUI text and start new interval
		if(timeleft <= 0.0)
		{
			// display two fractional digits (f2 format)
			float fps = accum/frames;
			string format = System.String.Format("{0:F2} FPS",fps);
			GetComponent<Text>().text = format;

			if(fps < 10)
				GetComponent<Text>().material.color = Color.red;
			else
				if(fps < 30)
					GetComponent<Text>().material.color = Color.yellow;
			else
				GetComponent<Text>().material.color = Color.green;
			this.timeleft = this.updateInterval;
			this.accum = 0f;
			this.frames = 0;
		}
	}

}
