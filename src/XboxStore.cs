/*
 * Declares two empty MonoBehaviour components with no fields or behavior.
 */
using UnityEngine;

public class XboxLiveInvitationStore : MonoBehaviour {
}

public class XboxLiveMgr : MonoBehaviour {

}
