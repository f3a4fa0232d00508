/*
 * Turns the AudioSource on while the assigned Player kart is close and off otherwise, checking
 * every frame. With no Player set, the audio is left as it is.
 */
using UnityEngine;

public class PuzzlePiece : MonoBehaviour {

	public float DistThreshold = 30f;
	public Kart Player;
	private Transform m_pTransform;
	private AudioSource m_pAudio;

	// Use this for initialization
	public void Start () {
		// Start clears Player, so the kart has to be assigned after Start has run.
		Player = null;
		m_pTransform = transform;
		m_pAudio = GetComponent<AudioSource> ();
	}
	
	// Update is called once per frame
	public void Update () {
		if ( Player != null) {
			Vector3 vD = m_pTransform.position - Player.Transform.position;
			// This compares the squared distance, so the default threshold of 30 means about 5.5
			// units.
			if (vD.sqrMagnitude < DistThreshold) {
				if( !m_pAudio.enabled)
					m_pAudio.enabled = true;
			}else if (m_pAudio.enabled)
				m_pAudio.enabled = false;
		}
	}
}
