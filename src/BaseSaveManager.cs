/*
 * Runs asynchronous game saves and loads for a singleton, with the coroutines started on
 * SaveManager.Instance. A static busy flag lets only one save or load run at a time: each
 * coroutine waits for the flag to clear, sets it, polls a result variable that the GameSave
 * callback fills, then clears the flag. While LockSave is in effect, Save only marks a pending
 * save, and UnlockSave turns that mark into a single save.
 */
using System;
using System.Collections;
using UnityEngine;
using Galnovo;

public class BaseSaveManager<T> : Singleton<T> where T : MonoBehaviour
{
    bool m_saveLocked = false;
    bool m_needToSave = false;

    protected GameSave m_gameSave;
    protected string m_saveName;

    /// <summary>
    /// Static fields in a generic class exist once per closed type, so every BaseSaveManager with
    /// the same T shares this busy flag, but managers with a different T each have their own.
    /// </summary>
    static bool m_bSavingOrLoading = false;

    public virtual void Save()
    {
        if (m_gameSave == null)
            return;

        if (!CanSaveNow())
        {
            // Remembered so that UnlockSave performs the skipped save; several calls made while
            // locked still lead to one save.
            m_needToSave = true;
            return;
        }

        SaveManager.Instance.StartCoroutine(SaveCoroutine());
    }

    public virtual void Load(Action<GameSave> callback)
    {
        SaveManager.Instance.StartCoroutine(LoadCoroutine(callback));
    }

    IEnumerator LoadCoroutine(Action<GameSave> callback)
    {
        //Wait until saving AND loading is over
        while (m_bSavingOrLoading)
        {
            yield return null;
        }
        m_bSavingOrLoading = true;

        int loadResult = -1;
        GameSave gameSave = null;
        // -1 is the sentinel value. The loop below ends as soon as the callback stores any return
        // code, so LoadCallback runs whether or not the load succeeded.
        GameSave.Load(m_saveName, (SaveManager.BaseResponse.ReturnCodeEnum errorCode, GameSave gameSaveLoaded) => { loadResult = (int)errorCode; gameSave = gameSaveLoaded; });
        while (loadResult == -1)
        {
            yield return null;
        }

        LoadCallback(gameSave, callback);

        m_bSavingOrLoading = false;
    }

    public void LockSave()
    {
        m_saveLocked = true;
    }

    public void UnlockSave()
    {
        // Cleared before Save is called, because Save checks CanSaveNow and would otherwise only
        // set m_needToSave again.
        m_saveLocked = false;
        if (m_needToSave)
            Save();
        m_needToSave = false;
    }

    IEnumerator SaveCoroutine()
    {
        //Wait until saving AND loading is over
        while (m_bSavingOrLoading)
        {
            yield return null;
        }
        m_bSavingOrLoading = true;

        int saveResult = -1;
        // The same -1 sentinel as in loading: the busy flag stays set until the save callback
        // reports any return code.
        m_gameSave.Save(m_saveName, (result) => { saveResult = (int)result.ReturnCode; });
        while (saveResult == -1)
        {
            yield return null;
        }
        m_bSavingOrLoading = false;
    }

    IEnumerator DeleteCoroutine()
    {
        int deleteResult = -1;
        GameSave.Delete(m_saveName, (result) => { deleteResult = (int)result; });
        while (deleteResult == -1)
        {
            yield return null;
        }
    }

    protected bool CanSaveNow()
    {
        return !m_saveLocked;
    }

    /// <summary>
    /// Virtual hook that runs once the load completes and before the busy flag is cleared; the
    /// caller's callback is skipped when it is null.
    /// </summary>
    protected virtual void LoadCallback(GameSave gameSave ,Action<GameSave> loadCallback)
    {
        if(loadCallback != null)
            loadCallback(gameSave);
    }

    protected void LoadMountInfo(string mountName)
    {
        
    }
}
