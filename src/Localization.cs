using Galnovo;

/// <summary>
/// The menus' text look-up, handed on to the framework's LocalizationManager; there is none
/// until a LocalizationManager exists.
/// </summary>
public class Localization
{
    private static readonly Localization s_instance = new Localization();

    public static Localization instance
    {
        get { return Singleton<LocalizationManager>.Instance != null ? s_instance : null; }
    }

    public string Get(string key)
    {
        return new LocalizationKey(key).GetTranslation();
    }
}
