/*
 * ScriptableObject asset that stores four per-store key strings, each serialized and exposed
 * through a read/write property. The Key property reads none of them and always returns null.
 */
using UnityEngine;

public class KeyElement : ScriptableObject
{
    /// <summary>
    /// The field is serialized so Unity saves its value in the asset; the property only wraps it.
    /// </summary>
    [SerializeField]
    protected string amazonKey;

    public string AmazonKey
    {
        get
        {
            return amazonKey;
        }
        set
        {
            amazonKey = value;
        }
    }

    [SerializeField]
    protected string googleKey;

    public string GoogleKey
    {
        get
        {
            return googleKey;
        }
        set
        {
            googleKey = value;
        }
    }

    [SerializeField]
    protected string iosKey;

    public string IosKey
    {
        get
        {
            return iosKey;
        }
        set
        {
            iosKey = value;
        }
    }

    public string Key
    {
        get
        {
            return null;
        }
    }

    [SerializeField]
    protected string wpKey;

    public string WpKey
    {
        get
        {
            return wpKey;
        }
        set
        {
            wpKey = value;
        }
    }

}
