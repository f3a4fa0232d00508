using Galnovo;
using UnityEngine;

public class TutorialGameState : GameState
{
	public void Awake()
	{
	}

	/// <summary>
	/// Enter this instance.
	/// </summary>
	public override void Enter()
	{
		// Set the good camera
		Camera.main.GetComponent<CameraBase>().SwitchCamera(ECamState.Follow, ECamState.TransCut);
	}

	/// <summary>
	/// Exit this instance.
	/// </summary>
	public override void Exit()
	{
		// Register that the tutorial is already viewed.
		Singleton<GameSaveManager>.Instance.SetShowTutorial(m_bShowNextTime, true);
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	public override void Update()
	{

	}

	/// <summary>
	/// Next the specified ShowNextTime.
	/// </summary>
	/// <param name="ShowNextTime">If set to <c>true</c> show next time.</param>
	public void Next(bool ShowNextTime)
	{
		// Kept until Exit, where SetShowTutorial saves it, so the choice is stored only when the
		// state is left.
		m_bShowNextTime = ShowNextTime;
		this.GameMode.SetGameState(E_GameState.Start);
	}

	public float MinDisplayTime = 2.0f;

	bool m_bShowNextTime = false;
}
