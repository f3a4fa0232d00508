using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;

namespace Galnovo
{
// helper needed because LightmapSettings is a sealed class
[Serializable]
public static class ResizeArray
{
    /// <summary>
    /// Sets value to key or appends if it doesn't exist
    /// </summary>
    /// <param name="key"></param>
    /// <param name="obj"></param>
    public static void Add(int key, System.Object obj)
    {
        LightmapData[] lightmapDataArray = LightmapSettings.lightmaps;
        List<System.Object> tmpLightmapLightmapDataList = new List<System.Object>();
        LightmapData[] lightmapDataArrayResized;

        for (int i = 0; i < lightmapDataArray.Length; i++)
        {
            tmpLightmapLightmapDataList.Add(lightmapDataArray[i]);
        }

        // Any key at or past the end appends exactly one entry at the end, not at that key. For
        // example, key 7 with 3 lightmaps gives index 3.
        if (key >= tmpLightmapLightmapDataList.Count)
        {
            tmpLightmapLightmapDataList.Add(obj);
        }
        else
        {
            tmpLightmapLightmapDataList[key] = obj;
        }

        // Now allocate new lightmap data array.
        lightmapDataArrayResized = new LightmapData[tmpLightmapLightmapDataList.Count];

        // Copy old entries
        for (int i = 0; i < tmpLightmapLightmapDataList.Count; i++)
        {
            // Entries that are not LightmapData become null slots.
            lightmapDataArrayResized[i] = tmpLightmapLightmapDataList[i] as LightmapData;
        }

        // The whole array is assigned back, because changing an element of the returned array does
        // not change the scene's lightmaps.
        LightmapSettings.lightmaps = lightmapDataArrayResized;
    }
}
}
