/*
 * A race coin that destroys itself in time trial mode. When a vehicle touches it, it runs the base
 * trigger and turns off its light. It plays the pickup sound only for a human driver while the
 * game is in the race state.
 */
using Galnovo;
using UnityEngine;

public class RaceCoin : RaceItem
{
    private bool _sendEvent;
    
    public override void Awake()
    {
        _sendEvent = false;
        if (Singleton<GameConfigurator>.Instance.GameModeType == E_GameModeType.TIME_TRIAL)
        {
            Destroy(this.gameObject);
            return;
        }

        base.Awake();
    }

    public override void DoOnTriggerEnter(GameObject other, int otherlayer)
    {
        if (other == null)
        {
            return;
        }

        RcVehicle vehicle = other.GetComponentInChildren<RcVehicle>();
        if (vehicle != null)
        {
            // Worked out fresh on each touch, before DoTrigger reads it, so only this vehicle's
            // control type and the current state decide the sound.
            _sendEvent = (vehicle.GetControlType() == RcVehicle.ControlType.Human && Singleton<GameManager>.Instance.GameMode.GameState == E_GameState.Race);
            DoTrigger(vehicle);
        }
    }

    protected override void DoTrigger(RcVehicle pVehicle)
    {
        base.DoTrigger(pVehicle);

        // Needs a Light somewhere under the coin, otherwise this line throws.
        GetComponentInChildren<Light>().enabled = false;

        if (_sendEvent)
        {
            ((Kart)pVehicle).KartSound.PlaySoundImmediately(KartSoundEmitter.EKartSounds.PickUpCoin);
        }

    }
}
