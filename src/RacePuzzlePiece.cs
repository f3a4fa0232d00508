/*
 * A puzzle piece pickup that is destroyed in time trial and network games. Its save key is the
 * start scene name, an underscore, and Index. A piece already unlocked in the save turns
 * transparent and ignores triggers. On pickup it tells a human kart, chooses the full-puzzle or
 * normal pickup sound from the saved state of the other pieces, unlocks the piece in the reward
 * manager and the save, checks three achievements, and saves.
 */
using Galnovo;
using UnityEngine;

public class RacePuzzlePiece : RaceItem
{
    public int Index;

    public bool m_bAlreadyTaken;

    public Material TransparentMaterial;

    public override void Awake()
    {
        if (Singleton<GameConfigurator>.Instance.GameModeType == E_GameModeType.TIME_TRIAL || Singleton<GameConfigurator>.Instance.IsNetworkGame)
        {
            Destroy(this.gameObject);
            return;
        }

        base.Awake();
        // For example, a start scene "Track1" with Index 2 gives the key "Track1_2".
        string game = Singleton<GameConfigurator>.Instance.StartScene + "_" + Index.ToString();
        m_bAlreadyTaken = Singleton<GameSaveManager>.Instance.IsPuzzlePieceUnlocked(game);
        if (m_bAlreadyTaken)
        {
            Material[] mats = GetComponent<Renderer>().materials;
            // Only a renderer with exactly one material gets the transparent one. A renderer with
            // more materials keeps them as they are.
            if (mats.Length == 1)
            {
                mats[0] = TransparentMaterial;
            }
            GetComponent<Renderer>().materials = mats;
        }
    }

    protected override void DoTrigger(RcVehicle pVehicle)
    {
        if (m_bAlreadyTaken)
        {
            return;
        }

        base.DoTrigger(pVehicle);

        // Only a human vehicle gets TakePuzzlePiece and the vibration. The sound, unlock and save
        // below run for any vehicle that reaches this point.
        if (pVehicle && pVehicle.GetControlType() == RcVehicle.ControlType.Human)
        {
            Kart kart = (Kart)pVehicle;
            kart.TakePuzzlePiece(Index);
            kart.Driver.VibrationManager.Play(VibrationManager.Vibration.PUZZLEPICKUP);
        }

        bool bFull = true;
        // Checks the track's three pieces other than this one. This piece is not saved yet, so it
        // counts as complete through the trigger itself.
        for (int i = 0; i < 3; ++i)
        {
            if (i != Index)
            {
                string onTheOtherPiece = Singleton<GameConfigurator>.Instance.StartScene + "_" + i.ToString();
                if (!Singleton<GameSaveManager>.Instance.IsPuzzlePieceUnlocked(onTheOtherPiece))
                {
                    bFull = false;
                    break;
                }
            }
        }
        // The full-puzzle sound plays when every other index from 0 to 2 is already saved.
        if (bFull)
        {
            Singleton<GameManager>.Instance.SoundManager.PlaySound(ERaceSounds.FullPuzzle);
        }
        else
        {
            Singleton<GameManager>.Instance.SoundManager.PlaySound(ERaceSounds.TakePuzzle);
        }

        // Uses the same key format as Awake, so the next load of this track sees the piece as
        // taken.
        string item = Singleton<GameConfigurator>.Instance.StartScene + "_" + Index.ToString();
        Singleton<RewardManager>.Instance.UnlockPuzzlePiece(Index);
        Singleton<GameSaveManager>.Instance.UnlockPuzzlePiece(item, false);
        GkAchievementChecker.Instance.CheckUnlock(AllAchievements.ACHIEVEMENT12);
        GkAchievementChecker.Instance.CheckUnlock(AllAchievements.ACHIEVEMENT03);
        GkAchievementChecker.Instance.CheckUnlock(AllAchievements.ACHIEVEMENT09);
        Singleton<GameSaveManager>.Instance.Save();
    }
}
