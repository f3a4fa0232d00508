using UnityEngine;

public class PulseColor : MonoBehaviour
{
    public Color colorStart = Color.red;
    public Color colorEnd = Color.green;
    public float duration = 1f;

    /// <summary>
    /// duration must be above zero, since zero gives NaN. t goes 0 to 1 and back every 2 × duration
    /// seconds.
    /// </summary>
    public void Update()
    {
        // compute the factor that will be used to interpolate between the two colors.
        float t = Mathf.PingPong(Time.time, duration) / duration;
        // The 'color' property is a convenience accessor
        GetComponent<Renderer>().material.color = Color.Lerp(colorStart, colorEnd, t);
    }
}
