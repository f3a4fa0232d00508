using UnityEngine;

public class UITexturePattern : MonoBehaviour
{
    [SerializeField]
    private Texture[] m_patterns = new Texture[0];

    public void ChangeTexture(int index)
    {
        // Reading material gives this renderer its own copy; index must be within m_patterns.
        GetComponent<Renderer>().material.mainTexture = m_patterns[index];
    }
}
