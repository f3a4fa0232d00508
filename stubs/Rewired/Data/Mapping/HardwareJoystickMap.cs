// Stand-in for Rewired's HardwareJoystickMap: the definition asset of a pad model, known by its GUID.
using System;
using UnityEngine;

namespace Rewired.Data.Mapping
{
    public class HardwareJoystickMap : ScriptableObject
    {
        [SerializeField]
        private Guid m_Guid;

        public Guid Guid
        {
            get { return m_Guid; }
        }
    }
}
