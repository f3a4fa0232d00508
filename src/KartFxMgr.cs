using Photon.Pun;
using UnityEngine;

/// <summary>
/// The effects of a kart: one object per eKartFx, shown while the effect plays, and the blinking
/// of the kart while it is invulnerable. An effect played locally can be sent to the other players.
/// </summary>
public class KartFxMgr : MonoBehaviour
{
    [SerializeField]
    private GameObject[] m_fx = new GameObject[System.Enum.GetValues(typeof(eKartFx)).Length];
    [SerializeField]
    private float m_blinkPeriod = 0.1f;

    private float m_blinkTimer;
    private bool m_blinkVisible = true;

    public bool IsBlinking { get; private set; }

    public void PlayKartFx(eKartFx fx, bool sendToOthers)
    {
        SetFxActive(fx, true);
        SendToOthers("PlayKartFx", fx, sendToOthers);
    }

    public void StopKartFx(eKartFx fx, bool sendToOthers)
    {
        SetFxActive(fx, false);
        SendToOthers("StopKartFx", fx, sendToOthers);
    }

    /// <summary>
    /// Plays the effect at a point of the world; attached, it then follows the kart.
    /// </summary>
    public void PlayKartFxAtPos(eKartFx fx, Vector3 position, bool attached, bool sendToOthers)
    {
        GameObject fxObject = m_fx[(int)fx];
        if (fxObject != null)
        {
            fxObject.transform.SetParent(attached ? transform : null);
            fxObject.transform.position = position;
        }
        PlayKartFx(fx, sendToOthers);
    }

    public void SetBlinkingFXActive(bool active)
    {
        IsBlinking = active;
        m_blinkTimer = 0f;
        SetVisible(true);
    }

    private void Update()
    {
        if (!IsBlinking)
        {
            return;
        }
        m_blinkTimer += Time.deltaTime;
        if (m_blinkTimer >= m_blinkPeriod)
        {
            m_blinkTimer = 0f;
            SetVisible(!m_blinkVisible);
        }
    }

    private void SetVisible(bool visible)
    {
        m_blinkVisible = visible;
        foreach (Renderer kartRenderer in GetComponentsInChildren<Renderer>())
        {
            kartRenderer.enabled = visible;
        }
    }

    private void SetFxActive(eKartFx fx, bool active)
    {
        GameObject fxObject = m_fx[(int)fx];
        if (fxObject != null)
        {
            fxObject.SetActive(active);
        }
    }

    private void SendToOthers(string rpcName, eKartFx fx, bool sendToOthers)
    {
        if (sendToOthers && GkNetMgr.Instance.IsConnected)
        {
            GkNetMgr.Instance.Rpc(GetComponentInParent<Driver>(), rpcName, RpcTarget.Others, (byte)fx);
        }
    }
}
