/*
 * Animation event receivers that set the jump state of the Kart found under this object's parent
 * to landing or descending.
 */
using UnityEngine;

public class AnimHandler : MonoBehaviour
{
    public void Start_Drift(AnimationEvent animEvent) {
        transform.parent.GetComponentInChildren<Kart>().CurrentJumpState = Kart.JumpState.LANDING;
    }
    public void Start_Descending(AnimationEvent animEvent) {
        transform.parent.GetComponentInChildren<Kart>().CurrentJumpState = Kart.JumpState.DESCENDING;
    }
}
