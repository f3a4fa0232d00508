/// <summary>
/// Time-trial medals, from none to the best.
/// </summary>
public enum E_TimeTrialMedal
{
    None,
    Bronze,
    Silver,
    Gold,
    Platinium
}
