// Interim: the members the race flow calls, until Driver.cs comes into the build (vehicle issue).
using Galnovo;
using UnityEngine;

public class Driver : MonoBehaviour
{
    private int m_localId = -1;

    public int Id { get; set; }
    public int LocalHumanId { get; set; }
    public Kart Kart { get; set; }
    public MenuHDPlayerRaceHUD Hud { get; set; }
    public bool IsAi { get; set; }
    public bool IsHuman { get { return !IsAi; } set { IsAi = !value; } }
    public bool IsLocal { get; set; }
    public bool IsRemote { get { return !IsLocal; } set { IsLocal = !value; } }
    public E_AILevel AiLevel { get; set; }

    public int LocalId
    {
        get
        {
            if (m_localId == -1)
            {
                m_localId = Singleton<GameManager>.Instance.GameMode.GetLocalDriverIndexFromDriverId(Id);
            }
            return m_localId;
        }
    }
}
