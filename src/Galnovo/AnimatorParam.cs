/*
 * A serializable animator parameter name whose hash is computed lazily and is not serialized.
 */
using System;
using UnityEngine;

namespace Galnovo
{
  [Serializable]
  public class AnimatorParam
  {
    public string Name => m_name;
    public int Hash
    {
      get
      {
        // 0 means not yet computed; a null or empty name stays 0.
        if (m_hash == 0 && !string.IsNullOrEmpty(m_name))
          m_hash = Animator.StringToHash(m_name);
        return m_hash;
      }
    }
    
    [SerializeField]
    private string m_name = "";
    [NonSerialized]
    private int m_hash = 0;

    //ctor
    public AnimatorParam(string name = null)
    {
      m_name = name;
    }
  }
}
