/*
 * A persistent overlay that shows the current and average frame rate and stays hidden until the
 * player holds three Rewired actions together. Start subscribes press and release handlers for
 * player 0. Presses set per-action flags and check whether all three are held, while releases only
 * clear flags, so the display flips once, on the press that completes the chord. Update counts
 * frames only while the overlay is shown and writes a new line to the text about every half second
 * of real time.
 */
using System.Text;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Canvas))]
public class FpsDisplayController : MonoBehaviour
{
    [Header("Rewired actions"),
    SerializeField] private string m_rewiredActionMod1 = "ToggleFpsMod1";
    [SerializeField] private string m_rewiredActionMod2 = "ToggleFpsMod2";
    [SerializeField] private string m_rewiredActionMod3 = "ToggleFpsMod3";
    [SerializeField] private Text m_fpsText;

    private const float FPS_DURATION = 0.5f;

    private readonly StringBuilder m_statText = new StringBuilder();

    private Canvas m_canvas;

    private bool m_displayState;
    private bool m_isMod1Pressed;
    private bool m_isMod2Pressed;
    private bool m_isMod3Pressed;

    private float m_frames;
    private float m_frameLastInterval;
    private float m_framesAverageTick;
    private float m_framesAverage;

    private void Awake()
    {
        // Keeps the overlay alive across scene loads; the canvas starts hidden, and only
        // CheckAndToggleFpsDisplay shows it.
        DontDestroyOnLoad(this);
        m_canvas = GetComponent<Canvas>();
        m_canvas.enabled = false;
    }

    private void Start()
    {
        // Rewired's ReInput must be ready by Start; the handlers fire only for player 0 actions
        // whose names match the serialized fields.
        Player p = ReInput.players.GetPlayer(0);
        p.AddInputEventDelegate(OnToggleFpsMod1JustPressed, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, m_rewiredActionMod1);
        p.AddInputEventDelegate(OnToggleFpsMod1JustReleased, UpdateLoopType.Update, InputActionEventType.ButtonJustReleased, m_rewiredActionMod1);
        p.AddInputEventDelegate(OnToggleFpsMod2JustPressed, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, m_rewiredActionMod2);
        p.AddInputEventDelegate(OnToggleFpsMod2JustReleased, UpdateLoopType.Update, InputActionEventType.ButtonJustReleased, m_rewiredActionMod2);
        p.AddInputEventDelegate(OnToggleFpsMod3JustPressed, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, m_rewiredActionMod3);
        p.AddInputEventDelegate(OnToggleFpsMod3JustReleased, UpdateLoopType.Update, InputActionEventType.ButtonJustReleased, m_rewiredActionMod3);
    }

    private void Update()
    {
        // Disabled canvas for performance reason
        if (!m_displayState)
        {
            return;
        }

        m_frames++;

        float timeNow = Time.realtimeSinceStartup;

        // Real time is used, so the rate ignores timeScale. Example: 31 frames over 0.52 s gives
        // about 59.6 fps, and each such sample is summed and divided by the sample count to get
        // the average.
        if (timeNow > m_frameLastInterval + FPS_DURATION)
        {
            float fps = m_frames / (timeNow - m_frameLastInterval);
            m_framesAverageTick++;
            m_framesAverage += fps;

            float average = m_framesAverage / m_framesAverageTick;

            // Setting Length to zero reuses the builder instead of allocating a new one on each
            // refresh.
            m_statText.Length = 0;
            m_statText.AppendFormat("Fps: (Current: {0:n1}, Average: {1:n1})", fps, average);
            m_fpsText.text = m_statText.ToString();

            m_frames = 0;
            m_frameLastInterval = timeNow;
        }
    }

    private void CheckAndToggleFpsDisplay()
    {
        if (!m_isMod1Pressed || !m_isMod2Pressed || !m_isMod3Pressed)
        {
            return;
        }

        // Zeroing the counters restarts the average on every toggle; because m_frameLastInterval
        // is 0, the first frame shown passes the half-second check at once and divides by the
        // whole time since startup.
        m_frames    = 0;
        m_frameLastInterval = 0;
        m_framesAverageTick = 0;
        m_framesAverage = 0;

        m_displayState = !m_displayState;
        m_canvas.enabled = m_displayState;
    }

    private void OnToggleFpsMod1JustPressed(InputActionEventData data)
    {
        m_isMod1Pressed = true;
        CheckAndToggleFpsDisplay();
    }

    private void OnToggleFpsMod2JustPressed(InputActionEventData data)
    {
        m_isMod2Pressed = true;
        CheckAndToggleFpsDisplay();
    }

    private void OnToggleFpsMod3JustPressed(InputActionEventData data)
    {
        m_isMod3Pressed = true;
        CheckAndToggleFpsDisplay();
    }

    private void OnToggleFpsMod1JustReleased(InputActionEventData data)
    {
        m_isMod1Pressed = false;
    }

    private void OnToggleFpsMod2JustReleased(InputActionEventData data)
    {
        m_isMod2Pressed = false;
    }

    private void OnToggleFpsMod3JustReleased(InputActionEventData data)
    {
        m_isMod3Pressed = false;
    }
}
