/*
 * Holds HD and SD lightmap settings, each a float resolution plus an int bake resolution, and can
 * be written by XmlSerializer under the root element LightMapsParameters.
 */
using System;
using System.Xml.Serialization;

namespace Galnovo;

[Serializable]
[XmlRoot("LightMapsParameters")]
public class LightMapsParameters
{
    public int m_hdBakeResolution;

    public float m_hdResolution;

    public int m_sdBakeResolution;

    public float m_sdResolution;

    /// <summary>
    /// XmlSerializer needs a parameterless constructor.
    /// </summary>
    public LightMapsParameters()
    {
        m_hdResolution = 0f;
        m_sdResolution = 0f;
        m_hdBakeResolution = 0;
        m_sdBakeResolution = 0;
    }

    /// <summary>
    /// Argument order is HD resolution, HD bake, SD resolution, SD bake.
    /// </summary>
    public LightMapsParameters(float a, int b, float c, int d)
    {
        m_hdResolution = a;
        m_hdBakeResolution = b;
        m_sdResolution = c;
        m_sdBakeResolution = d;
    }
}
