/*
 * Debug mode for one local player. CreatePlayers either loads the default player or builds one
 * from player 0's configured character, kart, hat and kart custom. StartScene stores the first
 * child of the Start object and raises a flag. The next FixedUpdate teleports the local driver
 * there, enables its kart, marks the mode ready to start and enables every portal trigger, then
 * clears the flag so this runs once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DebugGameMode : GameMode
{
    bool PlaceVehicles = false;
    Transform StartPosition = null;

    public override void Awake()
    {
        base.Awake();
        StartPosition = null;
        PlaceVehicles = false;
    }

    public override void CreatePlayers()
    {
        if (!DebugMgr.Instance.dbgData.RandomPlayer)
        {
            DebugMgr.Instance.LoadDefaultPlayer(0, this);
            return;
        }
        var playerConfig = GameConfigurator.Instance.GetPlayerConfig(0);
        ECharacter char_ = playerConfig.Character;
        ECharacter kart_ = playerConfig.Kart;        
        GameObject hatObject = PlayerGameEntities.GetHatObject(playerConfig.m_oHat.name);
        GameObject myKartCustom;
        myKartCustom = PlayerGameEntities.GetKartCustomObject(playerConfig.m_oKartCustom.name);
        CreatePlayer(char_, kart_, myKartCustom.name, hatObject.name, 0, 0, 0, false, false, E_AILevel.AVERAGE);
    }

    public void FixedUpdate()
    {
        if (PlaceVehicles)
        {
            Driver lLocalPlayer = GetLocalHumanDriver(0);
            ((RcKinematicPhysic)lLocalPlayer.Kart.GetVehiclePhysic()).Teleport(StartPosition.position, StartPosition.rotation);
            lLocalPlayer.Kart.Enable(true);
            PlaceVehicles = false;

            m_bReadyToStart = true;

            RcPortalTrigger[] portalTriggers = FindObjectsOfType<RcPortalTrigger>();

            foreach (RcPortalTrigger portalTrigger in portalTriggers)
                portalTrigger.enabled = true;
        }
    }

    public override void StartScene()
    {
        ComputePlayerAdvantages();

        GameObject lStartPos = GameObject.Find("Start");
        // Without a Start object the flag stays false, so the player is never placed and the mode
        // never becomes ready.
        if (lStartPos != null)
        {
            StartPosition = lStartPos.transform.GetChild(0);
            PlaceVehicles = true;
        }
    }
}
