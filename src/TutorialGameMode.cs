using UnityEngine;

/// <summary>
/// A race that teaches the controls: once the race has started, the tutorial's steps are shown one
/// after the other, each when the one before has succeeded, until the End step.
/// </summary>
public class TutorialGameMode : InGameGameMode
{
    /// <summary>
    /// One panel per step, in the order of ETutorialState; End has none.
    /// </summary>
    [SerializeField]
    private IGTutorialState[] m_panels;

    public bool Launched { get; private set; }

    public ETutorialState TutorialState { get; private set; }

    /// <summary>
    /// How well the last drift went: 3 perfect, 2 not bad, 1 an attempt, 0 none yet.
    /// </summary>
    public int DriftSuccessLevel { get; set; }

    protected override global::GameState GetStateComponent(E_GameState gameState)
    {
        if (gameState == E_GameState.Race)
        {
            return GetComponent<RaceTutorialGameState>();
        }
        return base.GetStateComponent(gameState);
    }

    public void FirstPanel()
    {
        Launched = true;
        ShowPanel(ETutorialState.Acceleration);
    }

    /// <summary>
    /// The current step is done: its panel goes and the step it leads to comes.
    /// </summary>
    public void OnSuccess()
    {
        if (TutorialState == ETutorialState.End)
        {
            return;
        }
        IGTutorialState panel = m_panels[(int)TutorialState];
        ETutorialState nextState = panel.NextState;
        panel.gameObject.SetActive(false);
        ShowPanel(nextState);
    }

    private void ShowPanel(ETutorialState state)
    {
        TutorialState = state;
        if (state == ETutorialState.End)
        {
            foreach (Driver driver in m_drivers.Values)
            {
                if (driver.IsHuman && driver.IsLocal && driver.Hud != null)
                {
                    driver.Hud.ShowEndTutorialHUD();
                }
            }
            return;
        }
        IGTutorialState panel = m_panels[(int)state];
        panel.GameMode = this;
        panel.gameObject.SetActive(true);
    }
}
