/*
 * Resource pointer typed to GameObject; Prefab returns the loaded resource, or null before
 * loading.
 */
using System;
using UnityEngine;

namespace Galnovo
{
    [Serializable]
    public class PrefabPointer : ResourcePointerGeneric<GameObject>
    {
        #region Properties

        public GameObject Prefab => Resource;

        #endregion Properties
    }
}
