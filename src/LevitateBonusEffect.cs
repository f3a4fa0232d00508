/*
 * Levitates the target kart while a UFO bonus is active. Activation zeroes its velocity, disables
 * driver control, grants invulnerability and starts a sound and vibration. Once the owner's bonus
 * entity is on the ground, Update gives a locally driven kart one upward push, then holds its body
 * kinematic until a second before the effect ends. Owner must be set before SetDuration or Update
 * runs.
 */
using UnityEngine;

public class LevitateBonusEffect : BonusEffect
{
	private UFO m_owner;

	private bool m_stopLevitate;

	private bool m_finalStateLevitate;

	private float m_minTimer = 0.5f;

	private float m_timer;

	private float m_maxTimer;

	public UFO Owner
	{
		set
		{
			m_owner = value;
		}
	}

	public LevitateBonusEffect()
	{
		m_owner = null;
	}

	public override void Start()
	{
		m_iAnimParameter = Animator.StringToHash("Ufo");
		m_iAnimState = Animator.StringToHash("Base Layer.Ufo");
		m_bStoppedByAnim = false;
		base.Start();
	}

	public override void Update()
	{
		base.Update();
		if (!Activated)
		{
			return;
		}
		Kart target = m_pBonusEffectMgr.Target;
		RcKinematicPhysic physic = (RcKinematicPhysic)target.GetVehiclePhysic();
		Rigidbody vehicleBody = physic.GetVehicleBody();
		// m_stopLevitate limits the launch to once per activation, and DoActivate clears it again.
		if (m_owner.Parent.GetState() == BonusEntity.BONUS_STATE.BONUS_ONGROUND && !m_stopLevitate)
		{
			if (target.Driver.IsLocal)
			{
				physic.SetLinearVelocity(new Vector3(0f, 11f, 0f));
			}
			m_finalStateLevitate = true;
			m_stopLevitate = true;
		}
		if (m_finalStateLevitate && target.Driver.IsLocal)
		{
			m_timer += Time.deltaTime;
			// With a 5 s duration, the body stays frozen from 0.5 s to 4 s after launch. Outside
			// that window it is released to physics.
			if (m_timer >= m_minTimer && m_timer <= m_maxTimer)
			{
				if (!vehicleBody.isKinematic)
				{
					vehicleBody.isKinematic = true;
				}
			}
			else if (vehicleBody.isKinematic)
			{
				vehicleBody.isKinematic = false;
			}
		}
	}

	public override void SetDuration()
	{
		// The bonus percentage extends the base duration, so EffectDuration 4 with BonusDuration
		// 25 gives 4 + 25 * 4 / 100 = 5 s and m_maxTimer 4.
		m_fCurrentDuration = (float)EffectDuration + (float)m_owner.Parent.BonusDuration * (float)EffectDuration / 100f;
		m_maxTimer = m_fCurrentDuration - 1f;
	}

	public override void DoActivate()
	{
		m_finalStateLevitate = false;
		m_timer = 0f;
		Kart target = m_pBonusEffectMgr.Target;
		((RcKinematicPhysic)target.GetVehiclePhysic()).SetLinearVelocity(new Vector3(0f, 0f, 0f));
		base.DoActivate();
		m_stopLevitate = false;
		target.CancelDrift();
		target.Driver.SetControlActive(false);
		target.Driver.SetInvulnerabilityActive(true);
		target.KartSound.PlaySound(15, false);
		target.Driver.VibrationManager.Play(VibrationManager.Vibration.UFO);
	}

	public override void Deactivate()
	{
		base.Deactivate();
		Kart target = m_pBonusEffectMgr.Target;
		// Undoes the control lock and swaps full invulnerability for the blinking form set in
		// DoActivate.
		target.Driver.SetControlActive(true);
		target.Driver.ActivateBlinkingInvulnerability();
		if (m_owner != null)
		{
			m_owner.RemoveUFO(false);
		}
		target.KartSound.StopSound(15);
		target.Driver.VibrationManager.Stop(VibrationManager.Vibration.UFO);
	}
}
