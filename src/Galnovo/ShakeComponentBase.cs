/*
 * Each frame Update first undoes the offsets it applied the frame before. It then asks the
 * subclass for a fresh translation and Euler rotation, sends each axis to a local or world part by
 * that degree of freedom's coordinate system, stores the parts and adds them to the transform.
 * Movement made by other code between frames survives, while the shake never accumulates.
 */
using System;
using UnityEngine;

namespace Galnovo
{
    /// <summary>
    /// Shakes its transform with the offsets a subclass gives each frame. A degree of freedom with
    /// a duration fades out over that time; one with no duration shakes endlessly. Once every
    /// timed shake is over and none is endless, the offsets are removed and the component turns
    /// itself off. Enabling it again restarts the shake.
    /// </summary>
    public abstract class ShakeComponentBase : MonoBehaviour
    {
        /// <summary>
        /// Indices handed to GetBaseParameters: X, Y, Z match the translation's components and
        /// Pitch, Yaw, Roll the Euler vector's x, y, z; Count bounds the loop in IsOver.
        /// </summary>
        public enum DOF
        {
            X,
            Y,
            Z,
            Pitch,
            Yaw,
            Roll,
            Count
        }

        /// <summary>
        /// Only exposed to subclasses through translationAxis; this base class never reads the
        /// bits.
        /// </summary>
        [Flags]
        public enum TranslationAxis
        {
            X = 1 << 0,
            Y = 1 << 1,
            Z = 1 << 2,
        }

        [Flags]
        public enum RotationAxis
        {
            Pitch = 1 << 0,
            Yaw = 1 << 1,
            Roll = 1 << 2,
        }

        [SerializeField]
        private TranslationAxis m_translationAxis = TranslationAxis.X | TranslationAxis.Y | TranslationAxis.Z;
        [SerializeField]
        private RotationAxis m_rotationAxis = 0;

        /// <summary>
        /// Seconds since the last OnEnable; drives the fade and the end test.
        /// </summary>
        private float m_elapsed = 0f;
        /// <summary>
        /// The offsets applied by the last Update, kept so RemoveOffsets can take off exactly them.
        /// </summary>
        private Vector3 m_localTranslation = Vector3.zero;
        private Vector3 m_worldTranslation = Vector3.zero;
        private Quaternion m_localRotation = Quaternion.identity;
        private Quaternion m_worldRotation = Quaternion.identity;

        protected TranslationAxis translationAxis
        {
            get { return m_translationAxis; }
        }

        protected RotationAxis rotationAxis
        {
            get { return m_rotationAxis; }
        }

        /// <summary>
        /// Null when the degree of freedom is masked off.
        /// </summary>
        protected abstract ShakeParameters GetBaseParameters(int a_degreeOfFreedom);

        /// <summary>
        /// Both vectors start at zero each frame; components left untouched do not move.
        /// </summary>
        protected abstract void UpdateShake(ref Vector3 a_translation, ref Vector3 a_eulerRotation);

        /// <summary>
        /// Fades linearly over the duration: intensity 2 with duration 4 gives 2 at start, 1.5
        /// after 1 second and 0 from 4 seconds on. A duration of 0 or less keeps full intensity.
        /// </summary>
        protected float GetCurrentIntensity(int a_degreeOfFreedom)
        {
            ShakeParameters parameters = GetBaseParameters(a_degreeOfFreedom);
            if (parameters == null)
            {
                return 0f;
            }
            if (parameters.duration <= 0f)
            {
                return parameters.intensity;
            }
            return parameters.intensity * Mathf.Clamp01(1f - m_elapsed / parameters.duration);
        }

        protected virtual void OnEnable()
        {
            m_elapsed = 0f;
        }

        protected virtual void OnDisable()
        {
            // After Update has turned the component off, the offsets are already zero and this
            // changes nothing.
            RemoveOffsets();
        }

        protected virtual void Update()
        {
            m_elapsed += Time.deltaTime;
            // Taking last frame's offsets off first makes the new ones replace them instead of
            // stacking up.
            RemoveOffsets();

            if (IsOver())
            {
                // Checked after removing the offsets, so the transform is left clean when the
                // component stops.
                enabled = false;
                return;
            }

            Vector3 translation = Vector3.zero;
            Vector3 eulerRotation = Vector3.zero;
            UpdateShake(ref translation, ref eulerRotation);

            // Each axis lands in at most one of the local and world vectors: an X set to World
            // gives local x 0 and world x equal to translation.x.
            Vector3 localTranslation = new Vector3(Part(DOF.X, translation.x, false), Part(DOF.Y, translation.y, false), Part(DOF.Z, translation.z, false));
            Vector3 worldTranslation = new Vector3(Part(DOF.X, translation.x, true), Part(DOF.Y, translation.y, true), Part(DOF.Z, translation.z, true));
            Vector3 localEuler = new Vector3(Part(DOF.Pitch, eulerRotation.x, false), Part(DOF.Yaw, eulerRotation.y, false), Part(DOF.Roll, eulerRotation.z, false));
            Vector3 worldEuler = new Vector3(Part(DOF.Pitch, eulerRotation.x, true), Part(DOF.Yaw, eulerRotation.y, true), Part(DOF.Roll, eulerRotation.z, true));

            m_localTranslation = localTranslation;
            m_worldTranslation = worldTranslation;
            m_localRotation = Quaternion.Euler(localEuler);
            m_worldRotation = Quaternion.Euler(worldEuler);

            transform.localPosition += m_localTranslation;
            transform.position += m_worldTranslation;
            // Local rotation is multiplied on the right, turning about the object's own axes;
            // world rotation on the left, turning about world axes.
            transform.localRotation = transform.localRotation * m_localRotation;
            transform.rotation = m_worldRotation * transform.rotation;
        }

        /// <summary>
        /// The value when the degree of freedom is on and uses the asked coordinate system, else 0.
        /// </summary>
        private float Part(DOF a_degreeOfFreedom, float value, bool world)
        {
            ShakeParameters parameters = GetBaseParameters((int)a_degreeOfFreedom);
            if (parameters == null || (parameters.coordinateSystem == ShakeParameters.CoordinateSystem.World) != world)
            {
                return 0f;
            }
            return value;
        }

        /// <summary>
        /// With X lasting 2 seconds and Y lasting 0, Y shakes endlessly and this stays false; with
        /// every degree of freedom masked off it is false too.
        /// </summary>
        private bool IsOver()
        {
            bool any = false;
            for (int i = 0; i < (int)DOF.Count; i++)
            {
                ShakeParameters parameters = GetBaseParameters(i);
                if (parameters == null)
                {
                    continue;
                }
                if (parameters.duration <= 0f || m_elapsed < parameters.duration)
                {
                    return false;
                }
                any = true;
            }
            return any;
        }

        private void RemoveOffsets()
        {
            // Undoes in the reverse order of Update, then zeroes the stored offsets, so a second
            // call does nothing.
            transform.rotation = Quaternion.Inverse(m_worldRotation) * transform.rotation;
            transform.localRotation = transform.localRotation * Quaternion.Inverse(m_localRotation);
            transform.position -= m_worldTranslation;
            transform.localPosition -= m_localTranslation;

            m_localTranslation = Vector3.zero;
            m_worldTranslation = Vector3.zero;
            m_localRotation = Quaternion.identity;
            m_worldRotation = Quaternion.identity;
        }
    }
}
