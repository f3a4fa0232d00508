/*
 * Unity PropertyAttribute that records, for a field, whether scene objects may be picked and an
 * optional target Type. Both are fixed at construction, and TargetType defaults to null.
 */
using UnityEngine;
using System;

namespace Galnovo
{
    public class PickableComponentAttribute : PropertyAttribute
    {
        public bool AllowSceneObjects
        {
            get;
            private set;
        }

        public Type TargetType
        {
            get;
            private set;
        }

        public PickableComponentAttribute(bool allowSceneObjects, Type targetType = null)
        {
            AllowSceneObjects = allowSceneObjects;
            TargetType = targetType;
        }
    }
}
