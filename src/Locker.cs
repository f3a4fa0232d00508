/*
 * Shows or hides premium-gated menu elements based on the save's premium flag. Each time the
 * object is enabled, a non-premium save gets its listed buttons locked, its textures switched to
 * the locked pattern and its extra buttons hidden. A premium save is unlocked once, guarded by a
 * flag seeded in Awake. Each locked button gets a UILockButton that calls back into Unlock, and
 * UnlockButton reverses LockButton component by component.
 */
using Galnovo;
using UnityEngine;

public class Locker : MonoBehaviour
{
    private GameSaveManager m_pGameSaveManager;
    /// <summary>
    /// True when the save was already premium at Awake, so Init skips the unlock pass. It is also
    /// set after Init's own unlock so Unlock(false) does not run again on later enables.
    /// </summary>
    private bool m_bAlreadyUnlock = false;
    /// <summary>
    /// Pattern index passed to UITexturePattern.ChangeTexture for the locked look; Unlock switches
    /// back to index 0.
    /// </summary>
    private int ID_LOCK = 1;

    /// <summary>
    /// Previously deactivated buttons (for premium store) into the menu
    /// </summary>
    public GameObject[] buttonToLock;
    public GameObject[] buttonToDisable;
    public GameObject[] textureToLock;

    /// <summary>
    /// Unity runs Awake before OnEnable, so the save manager is cached before Init reads it.
    /// </summary>
    void Awake()
    {
        m_pGameSaveManager = Singleton<GameSaveManager>.Instance;
        m_bAlreadyUnlock = m_pGameSaveManager.GetIsPremium();
    }

    public void OnEnable()
    {
        Init();
    }

    /// <summary>
    /// Visual init for pack premium locker
    /// </summary>
    private void Init()
    {
        if (!m_pGameSaveManager.GetIsPremium())
        {
            //disable and visuals on lock
            for (int i = 0; i < buttonToLock.Length; i++)
            {
                LockButton(buttonToLock[i]);
            }

            for (int i = 0; i < textureToLock.Length; i++)
            {
                UITexturePattern lPatternText = textureToLock[i].GetComponentInChildren<UITexturePattern>();

                if (lPatternText)
                {
                    lPatternText.ChangeTexture(ID_LOCK);
                }

                UITexturePattern tp = textureToLock[i].GetComponent<UITexturePattern>();

                if (tp)
                {
                    tp.ChangeTexture(ID_LOCK);
                }
            }

            for (int i = 0; i < buttonToDisable.Length; i++)
            {
                buttonToDisable[i].SetActive(false);
            }
        }
        else
        {
            //unlock already payed
            if (!m_bAlreadyUnlock)
            {
                // Reached only when GetIsPremium became true after Awake; setting the flag stops a
                // repeat on the next enable.
                Unlock(false);
                m_bAlreadyUnlock = true;
            }
        }
    }

    public void Unlock(bool backToMainMenu)
    {
        //enable and visuals on unlocked
        for (int i = 0; i < buttonToLock.Length; i++)
        {
            UnlockButton(buttonToLock[i]);
        }

        for (int i = 0; i < textureToLock.Length; i++)
        {
            UITexturePattern lPatternText = textureToLock[i].GetComponentInChildren<UITexturePattern>();

            if (lPatternText)
            {
                lPatternText.ChangeTexture(0);
            }

            UITexturePattern tp = textureToLock[i].GetComponent<UITexturePattern>();

            if (tp)
            {
                tp.ChangeTexture(0);
            }
        }

        for (int i = 0; i < buttonToDisable.Length; i++)
        {
            buttonToDisable[i].SetActive(true);
        }

        // SendMessage only reaches components on this same GameObject, and DontRequireReceiver
        // keeps it silent when none defines ActSwapMenu. The object named MENU_PRINCIPAL never
        // sends it.
        if (gameObject.name != "MENU_PRINCIPAL")
        {
            if (backToMainMenu)
            {
                SendMessage("ActSwapMenu", EMenus.MENU_WELCOME, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public void LockButton(GameObject go)
    {
        UIButtonScale buttonScale = go.GetComponent<UIButtonScale>();

        if (buttonScale)
        {
            buttonScale.enabled = false;
        }

        MessageButton lButtonScript = go.GetComponent<MessageButton>();
        if ( lButtonScript )
        {
            lButtonScript.enabled = false;
            // The added UILockButton keeps a reference to this Locker so its click can call
            // Unlock; UnlockButton destroys it again.
            UILockButton lLockButtonScript = go.AddComponent<UILockButton>();
            lLockButtonScript.m_pLockerManager = this;
        }

        UICheckbox checkbox = go.GetComponent<UICheckbox>();

        if (checkbox)
        {
            checkbox.enabled = false;
        }
    }

    public void UnlockButton(GameObject go)
    {
        UIButtonScale buttonScale = go.GetComponent<UIButtonScale>();

        if (buttonScale)
        {
            buttonScale.enabled = true;
        }

        UILockButton lLockButton = go.GetComponent<UILockButton>();
        if ( lLockButton )
        {
            Destroy(lLockButton);
        }

        MessageButton lMessageButton = go.GetComponent<MessageButton>();
        if ( lMessageButton )
        {
            lMessageButton.enabled = true;
        }

        UICheckbox checkbox = go.GetComponent<UICheckbox>();

        if (checkbox)
        {
            checkbox.enabled = true;
        }
    }
}
