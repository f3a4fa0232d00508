/// <summary>
/// A player's kart input, with the start boost timing given by the countdown.
/// </summary>
public class KartHumanController : RcHumanController
{
    public float BoostStart { get; private set; }

    public void UpdateBoostStart(float timer)
    {
        BoostStart = timer;
    }
}
