/*
 * Chooses the step after a drift attempt from the game mode's DriftSuccessLevel, so one tutorial
 * state can branch to a perfect, fair or retry step.
 */
using UnityEngine;

public class DriftTutorialState : IGTutorialState
{
    public ETutorialState OnRed  = ETutorialState.Drift_Perfect;
    public ETutorialState OnBlue =ETutorialState.Drift_NotBad;
    public ETutorialState OnAttempt = ETutorialState.Drift_TryAgain;

    public override ETutorialState NextState
    {
        get
        {
            // 3 goes to OnRed, 2 to OnBlue, 1 to OnAttempt; any other value, such as 0, falls back
            // to the base next state.
            int successLevel = GameMode.DriftSuccessLevel;
            if(successLevel == 3)
            {
                return OnRed;
            }
            else if (successLevel == 2)
            {
                return OnBlue;
            }
            else if (successLevel == 1)
            {
                return OnAttempt;
            }
            else
            {
                return base.NextState;
            }
        }    
    }
}
