/*
 * Sets up a driver prefab for one of three roles, decided by isLocal and isAi: remote (network
 * control and network physics), local AI, or local human. Build writes the ids and flags into the
 * Driver and its Kart, then switches on only the controllers, camera and split-screen HUD that the
 * role uses. It then attaches the character, kart, custom and hat models under the kart. The
 * AddModel overloads look these models up in PlayerGameEntities lists, either by owner or by
 * object name.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes a driver of the player prefab: who drives it (local human, local AI or remote player),
/// its kart and controllers set for that, and the character, kart, paint and hat it races with.
/// </summary>
public class PlayerBuilder : MonoBehaviour
{
    /// <summary>
    /// The arguments of a Build, kept until the driver they are for exists.
    /// </summary>
    public class BuildConfig
    {
        public BuildConfig(int characterIndex, int kartIndex, string customName, string hatName, int nbStars, int driverId, int localHumanId, bool lockk, bool isAi, bool isLocal, E_AILevel aiLevel, string nickname, Vector3 color, int creatorDriverId, string playerOnlineId)
        {
            CharacterIndex = characterIndex;
            KartIndex = kartIndex;
            CustomName = customName;
            HatName = hatName;
            NbStars = nbStars;
            DriverId = driverId;
            LocalHumanId = localHumanId;
            Lock = lockk;
            IsAi = isAi;
            IsLocal = isLocal;
            AiLevel = aiLevel;
            Nickname = nickname;
            Color = color;
            CreatorDriverId = creatorDriverId;
            PlayerOnlineId = playerOnlineId;
        }

        public int CharacterIndex { get; private set; }
        public int KartIndex { get; private set; }
        public string CustomName { get; private set; }
        public string HatName { get; private set; }
        public int NbStars { get; private set; }
        public int DriverId { get; private set; }
        public int LocalHumanId { get; private set; }
        public bool Lock { get; private set; }
        public bool IsAi { get; private set; }
        public bool IsLocal { get; private set; }
        public E_AILevel AiLevel { get; private set; }
        public string Nickname { get; private set; }
        public Vector3 Color { get; private set; }
        /// <summary>
        /// Unlike the other properties, this one has no matching parameter in Build.
        /// </summary>
        public int CreatorDriverId { get; private set; }
        public string PlayerOnlineId { get; private set; }
    }

    public void Build(int characterIndex, int kartIndex, string customName, string hatName, int nbStars, int driverId, int localHumanId, bool lockk, bool isAi, bool isLocal, E_AILevel aiLevel, string nickname, Vector3 color, string playerOnlineId)
    {
        bool localHuman = isLocal && !isAi;
        // The Driver and Kart are expected on this prefab; Build does no null checks on them.
        Driver driver = GetComponent<Driver>();
        driver.Id = driverId;
        driver.LocalHumanId = localHumanId;
        driver.IsAi = isAi;
        driver.IsLocal = isLocal;
        driver.AiLevel = aiLevel;
        // Only a local human gets vibration tied to a player slot; every other driver gets -1.
        driver.VibrationManager = new VibrationManager(localHuman ? localHumanId : -1);

        Kart kart = GetComponentInChildren<Kart>(true);
        kart.DriverId = driverId;
        kart.Driver = driver;
        kart.SetVehicleId(driverId);
        kart.SetLocked(lockk);
        // Remote wins over AI: a driver with isLocal false gets Net control even when isAi is
        // true.
        kart.SetControlType(!isLocal ? RcVehicle.ControlType.Net : isAi ? RcVehicle.ControlType.AI : RcVehicle.ControlType.Human);
        kart.AttachedCamera = GetComponentInChildren<CameraBase>(true).gameObject;
        driver.Kart = kart;
        if (!isLocal)
        {
            kart.GetVehiclePhysic().InitNetworkPhysics();
        }

        foreach (RcHumanController human in GetComponentsInChildren<RcHumanController>(true))
        {
            human.enabled = localHuman;
        }
        // AI controllers run only for a local AI; a remote AI is driven through Net control
        // instead.
        foreach (RcVirtualController ai in GetComponentsInChildren<RcVirtualController>(true))
        {
            ai.enabled = isLocal && isAi;
        }
        if (kart.AttachedCamera != null)
        {
            kart.AttachedCamera.SetActive(localHuman);
        }
        if (localHuman && HUDInGameHD.Instance != null)
        {
            // localHumanId indexes the split-screen HUD array, so it must be a valid slot there.
            driver.Hud = HUDInGameHD.PlayersHUD_split[localHumanId];
            driver.Hud.Driver = driver;
        }

        Transform models = kart.transform;
        AddModel(PlayerGameEntities.CharacterList, (ECharacter)characterIndex, models, true);
        // The kart model is also looked up by owner, so kartIndex is cast to ECharacter.
        AddModel(PlayerGameEntities.KartList, (ECharacter)kartIndex, models, false);
        AddModel(PlayerGameEntities.KartCustomList, customName, models);
        AddModel(PlayerGameEntities.HatList, hatName, models);
    }

    /// <summary>
    /// The model of that owner from the loaded list, under parent. A character not loaded still
    /// tells who drives: an empty model carries its CharacterCarac.
    /// </summary>
    internal static void AddModel<T>(List<T> list, ECharacter owner, Transform parent, bool isCharacter) where T : IconCarac
    {
        // A null list behaves like a list with no match. For example, when owner is not in
        // CharacterList and isCharacter is true, an empty object named after owner is created; the
        // same miss for a kart adds nothing.
        T carac = list != null ? list.Find(item => item.Owner == owner) : null;
        if (carac != null)
        {
            Instantiate(carac.gameObject, parent);
        }
        else if (isCharacter)
        {
            GameObject character = new GameObject(owner.ToString());
            character.transform.SetParent(parent, false);
            character.AddComponent<CharacterCarac>().Owner = owner;
        }
    }

    internal static void AddModel<T>(List<T> list, string name, Transform parent) where T : IconCarac
    {
        // Matches on the Unity object name, so an empty or unknown name adds no model.
        T carac = list != null ? list.Find(item => item.name == name) : null;
        if (carac != null)
        {
            Instantiate(carac.gameObject, parent);
        }
    }
}
