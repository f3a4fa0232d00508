/*
 * Input module that reads up to NbLocalPlayers Rewired players each frame and turns their buttons
 * and axes into per-player callbacks. Process refreshes the button event data, sends each player's
 * selected button an update-selected event, then handles primary movement with held-direction
 * repeat timing, secondary tab movement and button presses. GkEventSystem subscribes to submit,
 * cancel and both moves; each callback must be assigned before its input fires, since it is
 * invoked without a null check. ResetInputs marks the current data used so subscribed handlers
 * skip it.
 */
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(GkEventSystem))]
public class GkInputModule : BaseInputModule
{
    /// <summary>
    /// Assigned in Awake; the last module to wake is the one exposed.
    /// </summary>
    public static GkInputModule Instance;

    public delegate void ActionEvent(int playerId, BaseEventData eventData);
    public delegate void MoveEvent(int playerId, AxisEventData axisEventData);

    /// <summary>
    /// Must stay at most 4, the size of every per-player array.
    /// </summary>
    public int NbLocalPlayers { get; set; } = 1;
    public ActionEvent SubmitAction { get; set; }
    public ActionEvent CancelAction { get; set; }
    public ActionEvent SecondaryAction { get; set; }
    public ActionEvent TertiaryAction { get; set; }
    public ActionEvent PauseAction { get; set; }
    public MoveEvent PrimaryMove { get; set; }
    public MoveEvent SecondaryMove { get; set; }

    [Header("Rewired Actions")]
    [SerializeField]
    [Tooltip("Main horizontal axis: used to change the selected button horizontally. Generally on Left Stick X")]
    private string m_horizontalAxis = "Horizontal";
    [SerializeField]
    [Tooltip("Main vertical axis: used to change the selected button vertically. Generally on Left Stick Y")]
    private string m_verticalAxis = "Vertical";
    [SerializeField]
    [Tooltip("Secondary horizontal axis: used to change the selected tab horizontally. Generally on LB / RB")]
    private string m_horizontal2Axis = "Horizontal2";
    [SerializeField]
    [Tooltip("Validation button. Generally on A")]
    private string m_submitButton = "Submit";
    [SerializeField]
    [Tooltip("Cancel button. Generally on B")]
    private string m_cancelButton = "Cancel";
    [SerializeField]
    [Tooltip("Pause button used to pause and unpause the game. Generally on Menu")]
    private string m_pauseButton = "Pause";
    [SerializeField]
    [Tooltip("Secondary menu action. Generally on Y")]
    private string m_secondaryButton = "Secondary";
    [SerializeField]
    [Tooltip("Tertiary menu action. Generally on X")]
    private string m_tertiaryButton = "Tertiary";

    [Header("Input parameters")]
    [SerializeField]
    [Tooltip("Delay in seconds before vertical/horizontal movement starts repeating continouously when a movement direction is held.")]
    private float m_repeatDelay = 0.5f;
    [SerializeField]
    [Tooltip("Number of selection changes allowed per second when a movement button/axis is held in a direction.")]
    private float m_inputActionsPerSecond = 10f;
    /// <summary>
    /// Per-player repeat state: count of consecutive moves in the held direction, unscaled time of
    /// the last accepted move, and that move's stick vector.
    /// </summary>
    private int[] m_consecutiveMoveCount = new int[4];
    private float[] m_prevActionTime = new float[4];
    private Vector2[] m_lastMoveVector = new Vector2[4];

    private EventData m_eventData = new EventData();

    private class EventData
    {
        public BaseEventData[] Submit = new BaseEventData[4];
        public BaseEventData[] Cancel = new BaseEventData[4];
        public BaseEventData[] Secondary = new BaseEventData[4];
        public BaseEventData[] Tertiary = new BaseEventData[4];
        public BaseEventData[] Pause = new BaseEventData[4];
        public AxisEventData[] PrimaryMove = new AxisEventData[4];
        public AxisEventData[] SecondaryMove = new AxisEventData[4];
    }

    /// <summary>
    /// Event data is refreshed first so that data marked used by ResetInputs in an earlier frame no
    /// longer blocks this frame's presses.
    /// </summary>
    public override void Process()
    {
        UpdateEventData();
        for (int i = 0; i < NbLocalPlayers; i++)
        {
            Player player = GetPlayer(i);

            ProcessUpdateEvent(player);
            ProcessPrimaryMove(player, m_horizontalAxis, m_verticalAxis);
            ProcessSecondaryMove(player, m_horizontal2Axis);

            if (player.GetButtonDown(m_submitButton))
            {
                SubmitAction.Invoke(i, m_eventData.Submit[i]);
            }
            if (player.GetButtonDown(m_cancelButton))
            {
                CancelAction.Invoke(i, m_eventData.Cancel[i]);
            }
            if (player.GetButtonDown(m_secondaryButton))
            {
                SecondaryAction.Invoke(i, m_eventData.Secondary[i]);
            }
            if (player.GetButtonDown(m_tertiaryButton))
            {
                TertiaryAction.Invoke(i, m_eventData.Tertiary[i]);
            }
            if (player.GetButtonDown(m_pauseButton))
            {
                PauseAction.Invoke(i, m_eventData.Pause[i]);
            }
        }
    }

    /// <summary>
    /// Mark all inputs as used, so their handlers ignore them.
    /// </summary>
    public void ResetInputs()
    {
        // The button arrays are filled by the first Process call, so calling this earlier throws;
        // move entries stay null until that player first moves, hence the null checks.
        for (int i = 0; i < 4; i++)
        {
            m_eventData.Submit[i].Use();
            m_eventData.Cancel[i].Use();
            m_eventData.Secondary[i].Use();
            m_eventData.Tertiary[i].Use();
            m_eventData.Pause[i].Use();
            m_eventData.PrimaryMove[i]?.Use();
            m_eventData.SecondaryMove[i]?.Use();
        }
    }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    /// <summary>
    /// Builds a unit vector for the direction (zero for None) with a zero deadzone, so the
    /// resulting moveDir matches the requested direction.
    /// </summary>
    protected AxisEventData GetAxisEventData(MoveDirection direction)
    {
        float x = 0f;
        float y = 0f;
        switch (direction)
        {
            case MoveDirection.Right:
                x = 1f;
                break;
            case MoveDirection.Left:
                x = -1f;
                break;
            case MoveDirection.Up:
                y = 1f;
                break;
            case MoveDirection.Down:
                y = -1f;
                break;
        }
        return GetAxisEventData(x, y, 0f);
    }

    private void UpdateEventData()
    {
        for (int i = 0; i < 4; i++)
        {
            m_eventData.Submit[i] = GetBaseEventData();
            m_eventData.Cancel[i] = GetBaseEventData();
            m_eventData.Secondary[i] = GetBaseEventData();
            m_eventData.Tertiary[i] = GetBaseEventData();
            m_eventData.Pause[i] = GetBaseEventData();
        }
    }

    private Player GetPlayer(int id)
    {
        return ReInput.players.GetPlayer(id);
    }

    /// <summary>
    /// Gives each player's selected button a per-frame update-selected event.
    /// </summary>
    private void ProcessUpdateEvent(Player player)
    {
        if (GkEventSystem.Current.Selections[player.id].button == null)
        {
            return;
        }
        BaseEventData eventData = GetBaseEventData();
        ExecuteEvents.Execute(GkEventSystem.Current.Selections[player.id].button.gameObject, eventData, ExecuteEvents.updateSelectedHandler);
    }

    private void ProcessPrimaryMove(Player player, string horizontal, string vertical)
    {
        float time = Time.unscaledTime;
        AxisEventData moveData = null;
        int id = player.id;

        Vector2 dir;
        dir = player.GetAxis2D(horizontal, vertical);
        // Stick at rest.
        if (Mathf.Approximately(dir.x, 0f) && Mathf.Approximately(dir.y, 0f))
        {
            // Reset the repeat count because the stick is on neutral position.
            m_consecutiveMoveCount[id] = 0;
            return;
        }

        // A positive dot product means the stick points broadly the way of the last accepted move,
        // e.g. (1,0) after (0.8,0.2) gives 0.8.
        bool sameAxisAsLast = Vector2.Dot(dir, m_lastMoveVector[id]) > 0f;
        bool pressedH = player.GetButtonDown(horizontal) || player.GetNegativeButtonDown(horizontal);
        bool pressedV = player.GetButtonDown(vertical) || player.GetNegativeButtonDown(vertical);

        // A fresh press counts only if it is on the same axis as the stick's dominant direction;
        // pressing vertical while the stick resolves to Right does not.
        bool okayToMove = pressedH || pressedV;

        if (okayToMove)
        {
            moveData = GetAxisEventData(dir.x, dir.y, 0.6f);
            MoveDirection moveDir = moveData.moveDir;
            okayToMove = ((((moveDir == MoveDirection.Up || moveDir == MoveDirection.Down) & pressedV) ||
                ((moveDir == MoveDirection.Left || moveDir == MoveDirection.Right) & pressedH)));
        }

        // When held, the second move waits m_repeatDelay (0.5 s by default) after the first, and
        // later ones every 1 / m_inputActionsPerSecond (0.1 s at 10 per second).
        if (!okayToMove)
        {
            if (sameAxisAsLast && m_consecutiveMoveCount[id] == 1)
            {
                okayToMove = time > m_prevActionTime[id] + m_repeatDelay;
            }
            else
            {
                okayToMove = time > m_prevActionTime[id] + 1f / m_inputActionsPerSecond;
            }
        }

        if (!okayToMove)
        {
            return;
        }

        if (moveData == null)
        {
            moveData = GetAxisEventData(dir.x, dir.y, 0.6f);
        }

        // The 0.6 deadzone makes small tilts resolve to None, which resets the repeat count.
        if (moveData.moveDir != MoveDirection.None)
        {
            m_eventData.PrimaryMove[player.id] = moveData;
            PrimaryMove.Invoke(player.id, moveData);

            // A change of direction restarts the count, so the repeat delay applies again.
            if (!sameAxisAsLast)
            {
                m_consecutiveMoveCount[id] = 0;
            }

            // A fresh press with a nonzero count does not increment it: with the count at 1, the
            // full repeat delay is measured again from this press.
            if (m_consecutiveMoveCount[id] == 0 || !(pressedH || pressedV))
            {
                m_consecutiveMoveCount[id]++;
            }
            m_prevActionTime[id] = time;
            m_lastMoveVector[id] = dir;
        }
        else
        {
            m_consecutiveMoveCount[id] = 0;
        }
    }

    private void ProcessSecondaryMove(Player player, string horizontal)
    {
        bool negButPressed = player.GetNegativeButtonDown(horizontal);
        bool pressed = player.GetButtonDown(horizontal);
        // Neither edge or both edges in the same frame give no tab move.
        if ((!negButPressed && !pressed) || (negButPressed && pressed))
        {
            return;
        }
        // The positive button moves right and the negative button moves left.
        MoveDirection dir = pressed ? MoveDirection.Right : MoveDirection.Left;
        m_eventData.SecondaryMove[player.id] = GetAxisEventData(dir);
        SecondaryMove.Invoke(player.id, m_eventData.SecondaryMove[player.id]);
    }
}
