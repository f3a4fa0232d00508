/*
 * Turns inspector shader pairs into a lookup from default shader to split shader. SplitShader
 * stays null until Init runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class GraphicsSettings : MonoBehaviour
{
  [System.Serializable]
  private class ShaderPair
  {
    public Shader defaultShader;
    public Shader splitShader;
  }
  [SerializeField]
  private List<ShaderPair> m_shaderPairs;

  public Dictionary<Shader, Shader> SplitShader { get; private set; }

  public void Init()
  {
    SplitShader = new Dictionary<Shader, Shader>();

    // Dictionary.Add throws an ArgumentException on a repeated defaultShader, so each pair needs a
    // distinct one.
    for ( int i = 0 ; i < m_shaderPairs.Count ; ++i )
    {
      SplitShader.Add( m_shaderPairs[i].defaultShader, m_shaderPairs[i].splitShader );
    }
  }
}
