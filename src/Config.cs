/*
 * Serializable settings grouped by vehicle subsystem, edited in the Unity Inspector, where each
 * Range attribute bounds a slider. Most classes hold only public fields with defaults. Behavior
 * lives in RcAxleInfo, which pairs two wheel references and answers grounded and front-position
 * queries, and in RcAerialControl.CalcSpeedFactor, which maps a squared speed to a 0–1 factor.
 * Unity does not serialize private or protected fields or properties, so the wheel links,
 * WorldPosition, and every Modified or inverse value start at their defaults and must be set from
 * code.
 */
using UnityEngine;
using System;

[Serializable]
public class RcAxleInfo {
	public bool m_HasMotor;
	public bool m_HasSteering;
	public bool m_HasHandBrake;
	[Range(0, 4000)]
	public float antiRollBar;

	/// <summary>
	/// Not serialized, so both wheels must be assigned through the setters before isGrounded or
	/// IsInFront is used.
	/// </summary>
	private RcWheel m_LeftWheel;
	private RcWheel m_RightWheel;

	public Vector3 WorldPosition { get; set; }

	public void SetLeftWheel(RcWheel wheel) {
		m_LeftWheel = wheel;
	}
	public RcWheel GetLeftWheel() {
		return m_LeftWheel;
	}

	public void SetRightWheel(RcWheel wheel) {
		m_RightWheel = wheel;
	}

	public RcWheel GetRightWheel() {
		return m_RightWheel;
	}

	/// <summary>
	/// Requires both wheels assigned; an axle counts as grounded only when both of its wheels are.
	/// </summary>
	public bool isGrounded() {
		return m_LeftWheel.isGrounded() && m_RightWheel.isGrounded();
	}

	/// <summary>
	/// The left wheel decides when present, otherwise the right; with neither assigned the axle
	/// reports false, the same as a rear axle.
	/// </summary>
	public bool IsInFront() {
		if (GetLeftWheel() != null) {
			return GetLeftWheel().IsInFront();
		} else if (GetRightWheel() != null) {
			return GetRightWheel().IsInFront();
		}
		return false;
	}
}

[Serializable]
public class RcTireInfo {
	public float asymptoteSlip = 1f;
	public float asymptoteValue = 1f;
	public float extremumSlip = 1f;
	public float extremumValue = 1f;
	public float stiffness = 1f;
}
[Serializable]
public class RcTiresInfo {
	public RcTireInfo frontTiresForward;
	public RcTireInfo frontTiresSideways;
	public RcTireInfo backTiresForward;
	public RcTireInfo backTiresSideways;
}
	
[Serializable]
public class RcAerialControl {
	/// <summary>
	/// Protected, so it is not serialized; it starts at zero and is reached only through
	/// ModifiedLateralCmdGain, apart from m_LateralCmdGain.
	/// </summary>
	protected float modifiedLateralCmdGain;
	public float ModifiedLateralCmdGain {
		get { return modifiedLateralCmdGain; }
		set { modifiedLateralCmdGain = value; }
	}

	/// <summary>
	/// Takes a squared speed in m/s and returns its fraction of the squared envelope speed. For
	/// example, if the envelope converts to 20 m/s, its square is 400 and a squared speed of 100
	/// gives 0.25. Anything above the envelope is clamped first, so the result never exceeds 1.
	/// </summary>
	public float CalcSpeedFactor(float sqr_speed_ms) {
		float MaxEnvelopeSpeedMS = RcUtils.KphToMs(m_MaxEnvelopeSpeedKPH);
		float MaxEnvelopeSpeedMpS_Sq = MaxEnvelopeSpeedMS * MaxEnvelopeSpeedMS;
		if (sqr_speed_ms > MaxEnvelopeSpeedMpS_Sq)
			sqr_speed_ms = MaxEnvelopeSpeedMpS_Sq;

		
		// With an envelope of zero or less, the division would be invalid, so every speed gets the
		// full factor of 1.
		if (MaxEnvelopeSpeedMpS_Sq <= 0)
			return 1;
		
		return sqr_speed_ms / MaxEnvelopeSpeedMpS_Sq;
	}
		
	[Tooltip("Keeps the vehicule horizontal (no pitch / no roll)")]
	[Range(0, 200)]
	public float m_RotSpring = 100f;
	[Tooltip("Damps the vehicule rotation (pitch / roll / yaw)")]
	[Range(0, 100)]
	public float m_RotDamping = 50f;
	[Tooltip("Helps keeping the vehicule in the direction of speed")]
	[Range(0, 1000)]
	public float m_YawStabGain = 70f;
	[Tooltip("How much the vehicule strafes when steering")]
	[Range(0, 50)]
	public float m_LateralCmdGain = 20f;
	[Range(0, 100)]
	public float m_YawCmdGain = 70f;
	[Range(0, 50)]
	public float m_RollCmdGain = 20f;
	[Range(0, 100)]
	public float m_VerticalCmdGain = 50f;
	[Range(0, 2)]
	public float m_BrakeCmdGain = 1f;
	[Range(0, 100)]
	public float m_MaxEnvelopeSpeedKPH = 80f;
}

[Serializable]
public class RcSuspensions {
	[Range(0, 4000)]
	public float m_AntiPitchBar;
	[Tooltip("Springs")]
	[Range(10, 1000)]
	public float m_Springs = 200f;
	[Tooltip("Dampers")]
	[Range(10, 100)]
	public float m_Dampers = 15f;
	[Tooltip("Max Distance")]
	[Range(0.01f, 0.5f)]
	public float m_MaxDist = 0.1f;
	[Tooltip("The distance along the vertical axis the suspension forces application point is offset below the center of mass (negative mean lower)")]
	[Range(-1, 1)]
	public float m_ForceShift = 0.1f;
	[Range(0, 0.3f)]
	public float m_RestCompression = 0.15f;
	[Range(0, 50)]
	public float m_CompressionJumpFactor = 25f;
}

[Serializable]
public class Chassis {
	[Tooltip("Center of gravity height")]
	[Range(-0.5f, 0.5f)]
	public float m_COG_Height;
	[Tooltip("Force Drift")]
	public bool m_ForceDriftMode;
	[Tooltip("Inertia")]
	public Vector3 m_InertiaTensor;
	[Tooltip("Front to Rear center repartition, bigger value moves mass closer to the front wheels")]
	[Range(20, 80)]
	public float m_COG_FrontRear_Perc = 50f;
}

[Serializable]
public class Speeds {
	[Range(0, 200)]
	public float m_MaxSpeedKPH = 90f;
	[Range(0, 40)]
	public float m_MaxReverseSpeedKPH = 36f;
}

[Serializable]
public class DriftConfig {
	[Tooltip("Power boost when drifting, to avoid speed loss")]
	[Range(0, 10)]
	public float m_BoostFactor = 0.3f;
	[Tooltip("Filter when leaving drift, to have a more progressive return to normal (higher value means slower filter")]
	[Range(0.9f, 0.99f)]
	public float m_ReturnToNormalFilter = 0.95f;
	[Tooltip("Reduction of tires stiffness when drifting")]
	[Range(1, 20)]
	public float m_DriftToTireStiffness = 10f;
	[Tooltip("Inertia when drifting, lowering gives quicker yaw response")]
	[Range(0.05f, 0.2f)]
	public float m_YawInertia = 0.1f;
	[Range(0, 500)]
	public float m_ConstrainGain = 300f;
	[Range(0, 300)]
	public float m_ConstrainDamping = 100f;
	[Range(0, 1)]
	public float m_ConstrainOffset = 0.5f;
	[Range(0, 30)]
	public float m_ConstrainMinAngleDeg = 10f;
}

[Serializable]
public class DrivingHelps {
	[Range(0, 10)]
	public float m_ABSFactor;
	[Tooltip("Slip at which ABS is triggered (slip = 0 means free rolling, slip = -1 means wheel is locked")]
	[Range(-0.5f, -0.1f)]
	public float m_ABSSlipThreshold = -0.1f;
	[Tooltip("Speed under which ABS is effective (above this speed, ABS won't be triggered)")]
	[Range(1, 100)]
	public float m_ABSSpeedThresholdKPH = 40f;
}

[Serializable]
public class Steering {
	/// <summary>
	/// These three are not serialized and start at zero, so they hold no value until code sets them
	/// through the properties.
	/// </summary>
	protected float modifiedMaxAngleHighSpeed;
	protected float modifiedMaxAngleLowSpeed;
	protected float modifiedMaxDriftAngle;
	public float ModifiedMaxAngleHighSpeed {
		get { return modifiedMaxAngleHighSpeed; }
		set { modifiedMaxAngleHighSpeed = value;}
	}
	public float ModifiedMaxAngleLowSpeed {
		get { return modifiedMaxAngleLowSpeed; }
		set { modifiedMaxAngleLowSpeed = value;}
	}
	public float ModifiedMaxDriftAngle {
		get { return modifiedMaxDriftAngle; }
		set { modifiedMaxDriftAngle = value;}
	}
	/// <summary>
	/// Not derived from m_AngleHighSpeedKPH here; it stays zero until SetAngleHighSpeedKPHInv is
	/// called.
	/// </summary>
	private float m_AngleHighSpeedKPHInv;
	public float GetAngleHighSpeedKPHInv() {
		return m_AngleHighSpeedKPHInv;
	}
	public void SetAngleHighSpeedKPHInv(float v) {
		m_AngleHighSpeedKPHInv = v;
	}
	
	public float m_MaxAngleSlowSpeed = 20f;
	public float m_MaxAngleHighSpeed = 5f;
	public float m_AngleHighSpeedKPH = 70f;
	public float m_MaxDriftAngle = 15f;
}

[Serializable]
public class Brakes {
	public float m_LowSpeedBrakeTorque = 5f;
	public float m_HighSpeedBrakeTorque = 10f;
	public float m_BrakeHighSpeedKPH = 70f;
	public float m_ReverseBrakeTorque = 10f;
	[Range(0, 100)]
	public float m_FrontRearRepart = 55f;
}
