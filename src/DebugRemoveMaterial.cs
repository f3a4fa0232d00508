/*
 * On Start, walks this object and every descendant depth-first, setting the material of each
 * Renderer it finds to null.
 */
using UnityEngine;

public class DebugRemoveMaterial : MonoBehaviour
{
  public void Start()
  {
    this.RemoveMaterial(this.gameObject);
  }

  private void RemoveMaterial(GameObject pGameObject) {
    if( pGameObject.GetComponent<Renderer>() != null ) {
      pGameObject.GetComponent<Renderer>().material = null;
    }

    for( int i=0; i<pGameObject.transform.childCount; i++) {
      RemoveMaterial(pGameObject.transform.GetChild(i).gameObject);
    }
  }
}
