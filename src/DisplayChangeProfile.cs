/*
 * Hides the assigned profile-change object when the component starts.
 */
using UnityEngine;

public class DisplayChangeProfile : MonoBehaviour
{
  [SerializeField] private GameObject m_changeProfile = null;


  private void Start()
  {
    m_changeProfile.SetActive(false);
  }

}
