using System;

/// <summary>
/// A pie or a spell turned the kart upside down: as a spin, with its own animation and event.
/// </summary>
public class UpsideDownBonusEffect : SpinBonusEffect
{
    public static new Action<Driver> OnLaunch;

    protected override string AnimParameter
    {
        get { return "UpsideDown"; }
    }

    protected override void Launched(Driver driver)
    {
        if (OnLaunch != null)
        {
            OnLaunch(driver);
        }
    }
}
