using UnityEngine;

/// <summary>
/// A trigger on the track that teleports vehicles; enabled once they are on the grid.
/// </summary>
public class RcPortalTrigger : MonoBehaviour
{
}
