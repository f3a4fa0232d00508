// Stand-in for UnityEngine's HideFlags: editor visibility and saving flags (kept, never acted on).
using System;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInInspector = 2,
        DontSave = 52
    }
}
