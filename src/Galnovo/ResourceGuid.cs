using System;
using UnityEngine;

namespace Galnovo
{
    [Serializable]
    public class ResourceGuid : IEquatable<ResourceGuid>
    {
        #region Fields

        [SerializeField]
        private string m_value;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Get the value of the GUID
        /// </summary>
        public string Value => m_value;

        #endregion Properties

        #region Methods

        /// <summary>
        /// Copy the value from another instance
        /// </summary>
        /// <param name="other">The other instance</param>
        public void CopyFrom(ResourceGuid other)
        {
            // Throws if other is null.
            m_value = other.Value;
        }

        /// <summary>
        /// Compare with another instance
        /// </summary>
        /// <param name="other">The other instance</param>
        /// <returns>True if both objects are equal</returns>
        public bool Equals(ResourceGuid other)
        {
            if (other == null)
            {
                return false;
            }

            // Two null values compare equal.
            return String.Equals(m_value, other.m_value);
        }

        /// <summary>
        /// Compare with another instance
        /// </summary>
        /// <param name="other">The other instance</param>
        /// <returns>True if both objects are equal</returns>
        public override bool Equals(object other)
        {
            return this.Equals(other as ResourceGuid);
        }

        /// <summary>
        /// Generates hash code of the instance
        /// </summary>
        /// <returns>The hash code</returns>
        public override int GetHashCode()
        {
            // The hash uses the same field as Equals, so equal GUIDs hash alike.
            return Math.GenerateHashCode(m_value);
        }

        #endregion Methods
    }
}
