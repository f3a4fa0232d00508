/*
 * Static helpers that act on every loaded object of a given kind: one runs the pre- or
 * post-lighting hook on each LightmapFixHelper, one sets shadow casting on renderers of static
 * objects, and one sets the static flag on named descendants of a root. DynamicToStatic orders the
 * shadow step around the flag change. Shadows are turned off while the objects are still static,
 * and turned on only after they have become static.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;

namespace Galnovo
{
/// <summary>
/// Turns objects static and/or toggles shadows on and off instantly within prefab using child gameobjects.
/// </summary>

public static class GameObjectStateUtils
{
    public static void ApplyLightmapFix(bool preLighting)
    {
        if (preLighting)
        {
            foreach (LightmapFixHelper lightmapHelper in UnityEngine.Object.FindObjectsOfType(typeof(LightmapFixHelper)))
                lightmapHelper.OnPreLighting();
        }
        else
        {
            foreach (LightmapFixHelper lightmapHelper in UnityEngine.Object.FindObjectsOfType(typeof(LightmapFixHelper)))
                lightmapHelper.OnPostLighting();
        }
    }

    public static void CastShadowsOnStaticObjects(bool toCast)
    {
        // Only renderers whose GameObject is currently marked static are changed; dynamic
        // renderers keep their shadow mode.
        foreach(MeshRenderer mesh in UnityEngine.Object.FindObjectsOfType<MeshRenderer>())
        {
            if (mesh.gameObject.isStatic)
            {
                mesh.shadowCastingMode = toCast ? ShadowCastingMode.On : ShadowCastingMode.Off;  
            }
        }
    }

    public static void DynamicToStatic(string rootName, string namePart, bool toStatic)
    {
        if (!toStatic)
        {
            // Runs before the flags change, so objects about to leave static still count as static
            // here and lose their shadows.
            CastShadowsOnStaticObjects(toStatic);
        }

        // A null or empty namePart skips the flag change, but the shadow step for the chosen
        // direction still runs.
        if (namePart != null && !namePart.Equals(""))
        {
            GameObject rootObject = GameObject.Find(rootName);

            if (rootObject != null)
            {
                // The result includes the root's own Transform, so the root itself is also tested
                // against namePart.
                Transform[] transforms = rootObject.GetComponentsInChildren<Transform>();

                foreach (Transform g in transforms)
                {
                    if (g.gameObject.name.Contains(namePart))
                    {
                        g.gameObject.isStatic = toStatic;
                    }
                }
            }
        }
        

        if (toStatic)
        {
            // Runs after the flags change, so newly static objects are turned on along with those
            // that were already static.
            CastShadowsOnStaticObjects(toStatic);
        }
    }

    private static void ChildrenToStatic(GameObject Go, bool toStatic)
    {
        Transform[] transforms = Go.GetComponentsInChildren<Transform>();

        foreach (Transform g in transforms)
        {
            g.gameObject.isStatic = toStatic;
        }
    }
}
}
