/*
 * Keeps the bonus entities launched during a race, grouped by their concrete runtime type, and
 * turns each used bonus category either into a spawned entity or into an effect on karts.
 * LaunchBonus sends entity categories through AcquireAndLaunchBonus, which takes a pooled
 * instance, gives it a network view id when connected, records it in its type list and launches
 * it. ReleaseBonus undoes this for one entity and Reset for all of them: each releases the view
 * id, then returns the instance to GKResourcesManager. The m_launchedBonuses dictionary is the
 * shared state, and GetLaunchedBonuses fills it lazily.
 */
using System;

using System.Collections.Generic;

using Galnovo;
using UnityEngine;

public class BonusMgr : Singleton<BonusMgr>
{
    public const int MAX_BONUS_ENTITY = 20;

	/// <summary>
	/// Whether the player alrealdy used a UFO
	/// </summary>
    private bool m_isUfoInUse;
    /// <summary>
    /// StartScene clears this flag; nothing else in this class sets it.
    /// </summary>
    public bool IsUfoInUse
    {
        get { return m_isUfoInUse; }
        set { m_isUfoInUse = value; }
    }

    /// <summary>
    /// Keys come from bonus.GetType() on the acquired instance, not from BonusCategory, so each
    /// list holds exactly one concrete entity type.
    /// </summary>
    Dictionary<Type, List<BonusEntity>> m_launchedBonuses = new Dictionary<Type, List<BonusEntity>>();
    public Dictionary<Type, List<BonusEntity>> LaunchedBonuses
    {
        get { return m_launchedBonuses; }
    }

    /// <summary>
    /// Like the other typed getters, this creates an empty list on first access, so it never
    /// returns null.
    /// </summary>
    public List<BonusEntity> PieEntities
    {
        get { return GetLaunchedBonuses(typeof(PieBonusEntity)); }
    }

    public List<BonusEntity> AutolockPieEntities
    {
        get { return GetLaunchedBonuses(typeof(AutolockPieBonusEntity)); }
    }

    public List<BonusEntity> SpringEntities
    {
        get { return GetLaunchedBonuses(typeof(SpringBonusEntity)); }
    }

    public List<BonusEntity> MagicEntities
    {
        get { return GetLaunchedBonuses(typeof(MagicBonusEntity)); }
    }

    public List<BonusEntity> DiamondEntities
    {
        get { return GetLaunchedBonuses(typeof(DiamondBonusEntity)); }
    }

    public UFOBonusEntity UFOEntity
    {
        get
        {
            // The Count call also creates the UFO list if it is missing, so the indexer below
            // cannot hit a missing key; only the first UFO entry is returned.
            if (GetLaunchedBonuses(typeof(UFOBonusEntity)).Count > 0)
            {
                return (UFOBonusEntity)m_launchedBonuses[typeof(UFOBonusEntity)][0];
            }

            return null;
        }
    }

    /// <summary>
    /// Categories with no case here, such as LASAGNA, NAP or PARFUME, fall back to PIE; LaunchBonus
    /// never sends those to this method.
    /// </summary>
    public GKResourcesManager.GKResources BonusCategoryToGKResources(BonusCategory category)
    {
        switch (category)
        { 
            case BonusCategory.PIE:
                return  GKResourcesManager.GKResources.PIE;
            case BonusCategory.AUTOLOCK_PIE:
                return GKResourcesManager.GKResources.AUTOLOCK_PIE;
            case BonusCategory.DIAMOND:
                return GKResourcesManager.GKResources.DIAMOND;
            case BonusCategory.SPRING:
                return GKResourcesManager.GKResources.SPRING;
            case BonusCategory.MAGIC:
                return GKResourcesManager.GKResources.MAGIC;
            case BonusCategory.UFO:
                return GKResourcesManager.GKResources.UFO; 
        }
        return GKResourcesManager.GKResources.PIE;
    }

    #region Public methods
    /// <summary>
    /// Prepare the manager before the scene really starts
    /// </summary>
    public void StartScene()
    {
        m_isUfoInUse = false;
    }

    /// <summary>
    /// Reset the bonus mananager at the end of a race
    /// </summary>
    public void Reset()
    {
        // Remove existing bonus entities
        foreach (List<BonusEntity> launchedList in m_launchedBonuses.Values)
        {
            foreach (BonusEntity bonus in launchedList)
			{
				if (bonus != null)
				{
	                // The view id is released before the instance goes back to the pool, because
	                // ReleaseViewId works on bonus.gameObject.
	                ReleaseViewId(bonus);
	                if (bonus.gameObject != null)
	                {
	                    GKResourcesManager.Instance?.ReleaseInstance(bonus.gameObject);
	                }
				}
            }
            // Lists are emptied but their keys stay, so later getters reuse them.
            launchedList.Clear();
        }

        PieBonusEntity.ResetLastId();
    }

    /// <summary>
    /// The bonus must have been recorded through AcquireAndLaunchBonus; a type that was never
    /// launched has no key, and the indexer would throw.
    /// </summary>
    public void ReleaseBonus(BonusEntity bonus)
    {
        ReleaseViewId(bonus);
        m_launchedBonuses[bonus.GetType()].Remove(bonus);
        GKResourcesManager.Instance.ReleaseInstance(bonus.gameObject);
    }

        /// <summary>
        /// SPRING spawns an entity only when thrown behind; used forward it makes the launcher's
        /// own kart jump. LASAGNA, NAP and PARFUME spawn nothing and only trigger effects.
        /// </summary>
        public void LaunchBonus(BonusCategory item, Kart kart, bool behind, int viewId, Vector3 direction, Vector3 deltaPos)
        {
            switch (item)
            {
                case BonusCategory.PIE:
                case BonusCategory.AUTOLOCK_PIE:
                case BonusCategory.DIAMOND:
                case BonusCategory.UFO:
                case BonusCategory.MAGIC:
                    AcquireAndLaunchBonus(item, kart, behind, viewId, direction, deltaPos);
                    break;
                case BonusCategory.SPRING:
                    if (behind)
                    {
                        AcquireAndLaunchBonus(item, kart, behind, viewId, direction, deltaPos);
                    }
                    else
                    {
                        kart.GetBonusMgr().GetBonusEffectMgr().ActivateBonusEffect(EBonusEffect.BONUSEFFECT_JUMP);
                    }
                    break;
                case BonusCategory.LASAGNA:
                    kart.GetBonusMgr().GetBonusEffectMgr().ActivateBonusEffect(EBonusEffect.BONUSEFFECT_BOOST);
                    kart.KartSound.PlaySound(KartSound.ESounds.BOOST_SOUND, false);
                    break;
                case BonusCategory.NAP:
                    NapBehavior(kart);
                    break;
                case BonusCategory.PARFUME:
                    kart.GetBonusMgr().GetBonusEffectMgr().ActivateBonusEffect(EBonusEffect.BONUSEFFECT_ATTRACTED);
                    break;
            }
        }

    public void AllocateBonusEffectsViewIds()
    {
        // Only the master client allocates; each driver's kart-level bonus manager does the actual
        // allocation.
        if (GkNetMgr.Instance.IsMasterClient)
        {
            foreach (Driver driver in GameManager.Instance.GameMode.Drivers.Values)
            {
                driver.Kart.BonusMgr.AllocateBonusEffectsViewIds();
            }
        }
    }

    public int AcquireViewId()
    {
        return GkNetMgr.Instance.AcquireViewId();
    }

    #endregion

    #region Private methods

    void ReleaseViewId(BonusEntity bonus)
    {
        // Offline, or with no network manager, there is no view id to release.
        if (GkNetMgr.Instance != null && GkNetMgr.Instance.IsConnected)
            GkNetMgr.Instance.ReleaseViewId(bonus.gameObject);
    }

    private BonusEntity AcquireAndLaunchBonus(BonusCategory item, Kart kart, bool behind, int viewId, Vector3 direction, Vector3 deltaPos)
    {
        BonusEntity bonus = GKResourcesManager.Instance.AcquireResource(BonusCategoryToGKResources(item), true);
        if (GkNetMgr.Instance.IsConnected)
        {
            // The id is assigned before InitNetSyncMethod and Launch, and the owner is the
            // launching kart's driver.
            GkNetMgr.Instance.AssignViewId(bonus.gameObject, viewId, GkNetMgr.Instance.GetOwnerDriverId(kart.Driver.gameObject));
        }
        GkNetMgr.InitNetSyncMethod(bonus.gameObject);
        // The entity is listed before Launch runs.
        GetLaunchedBonuses(bonus.GetType()).Add(bonus);
        bonus.Launch(kart.DriverId, behind, direction, deltaPos);

        return bonus;
    }

    List<BonusEntity> GetLaunchedBonuses(Type bonusType)
    {
        if (!m_launchedBonuses.ContainsKey(bonusType))
        {
            m_launchedBonuses.Add(bonusType, new List<BonusEntity>());
        }
        return m_launchedBonuses[bonusType];
    }

    /// <summary>
    /// Puts to sleep every other kart whose rank number is strictly lower than the launcher's. For
    /// example, with a launcher at rank 3, karts at ranks 1 and 2 are candidates and rank 4 is not.
    /// Candidates are skipped if their attracted effect is active or their driver is invulnerable.
    /// </summary>
    void NapBehavior(Kart kart)
    {
        // determine kart rank
        int rank = kart.RaceStats.GetRank();

        // Play Nap sound
        GameManager.Instance.SoundManager.PlaySound(ERaceSounds.NapUsed);
		kart.Anim.LaunchSuccessAnim(true);
        // Random.value above 0.5 picks Hello2 and otherwise Hello1, roughly an even split.
        kart.KartSound.PlayVoice(UnityEngine.Random.value > 0.5f ? KartSound.EVoices.Hello2 : KartSound.EVoices.Hello1);

        foreach (Driver driver in GameManager.Instance.GameMode.Drivers.Values)
        {
            Kart currentKart = driver.Kart;

            // kart is not sent if player is the same and its rank is lower
            if (currentKart.DriverId != kart.DriverId
                && currentKart.RaceStats.GetRank() < rank
                && !((ParfumeBonusEffect)(currentKart.GetBonusMgr().GetBonusEffectMgr().GetBonusEffect(EBonusEffect.BONUSEFFECT_ATTRACTED))).Activated 
                 && !currentKart.Driver.IsInvulnerable)
            {
                ((NapBonusEffect)(currentKart.GetBonusMgr().GetBonusEffectMgr().GetBonusEffect(EBonusEffect.BONUSEFFECT_SLEPT))).Launcher = kart;
                // Launcher is set first, so the sleep effect knows which kart sent it.
                currentKart.GetBonusMgr().GetBonusEffectMgr().ActivateBonusEffect(EBonusEffect.BONUSEFFECT_SLEPT);
            }
        }

    }

    #endregion
}
