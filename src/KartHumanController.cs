using Rewired;
using UnityEngine;

/// <summary>
/// A player's kart input, with the start boost timing given by the countdown: while driving and
/// the player's input are on, it steers the kart, launches its item and holds the rear view.
/// </summary>
public class KartHumanController : RcHumanController
{
    [SerializeField]
    private string m_steerAxis = "Steer";
    [SerializeField]
    private string m_useBonusButton = "UseBonus";
    [SerializeField]
    private string m_lookBackButton = "LookBack";

    private bool m_lookingBack;

    public float BoostStart { get; private set; }

    public void UpdateBoostStart(float timer)
    {
        BoostStart = timer;
    }

    private void Update()
    {
        Driver driver = GetComponent<Driver>();
        if (!IsDrivingEnabled || !InputManager.IsPlayerInputsEnabled(driver.LocalHumanId))
        {
            return;
        }
        Player player = ReInput.players.GetPlayer(driver.LocalHumanId);
        driver.Kart.Turn(player.GetAxis(m_steerAxis) + InputManager.GetAction(driver.LocalHumanId, EAction.Steer), false);
        if (player.GetButtonDown(m_useBonusButton))
        {
            driver.Kart.GetBonusMgr().LaunchItem(false);
        }
        if (player.GetButton(m_lookBackButton) != m_lookingBack)
        {
            m_lookingBack = !m_lookingBack;
            driver.Kart.AttachedCamera.GetComponent<CameraBase>().SwitchCamera(m_lookingBack ? ECamState.Rear : ECamState.Follow, ECamState.TransCut);
        }
    }
}
