/*
 * Picks the tutorial step after acceleration: Android and iPhone players go to ENextState_Mobile,
 * every other platform to ENextState.
 */
using UnityEngine;

public class AccelerationTutorialState : IGTutorialState
{
    public ETutorialState ENextState_Mobile = ETutorialState.Direction_Gyro;
    public override ETutorialState NextState
    {
        get
        {
            if (UnityEngine.Application.platform == RuntimePlatform.Android ||
               UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
            {
                return ENextState_Mobile;
            }
            else
            {
                return ENextState;
            }
        }
    }
}
