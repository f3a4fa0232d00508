using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Records movement infos of target during a time frame.
/// </summary>
public class MovementRecorder
{
  // Target
  private Transform m_target;
  // Recorded duration
  private float m_recordDuration;

  // Private datas
  private class FrameMoveData
  {
    public Vector3 position;
    public Vector3 move;
    public float speed;
    public float deltaTime;

    public FrameMoveData(
      Vector3 position,
      Vector3 move,
      float speed,
      float deltaTime
    )
    {
      this.position = position;
      this.move = move;
      this.speed = speed;
      this.deltaTime = deltaTime;
    }
  }

  private Vector3 m_lastPosition;
  private Queue<FrameMoveData> m_lastFramesData = new Queue<FrameMoveData>();
  /// <summary>
  /// This is a reused scratch record. Update enqueues a copy because the queue holds references, so
  /// enqueuing this object would make every entry share one instance.
  /// </summary>
  private FrameMoveData m_frameData = new FrameMoveData(
    new Vector3(0f, 0f, 0f),
    new Vector3(0f, 0f, 0f),
    0f,
    0f
  );
  private float m_lastFramesDuration;

  public Vector3 CurrentDirection { get; private set; }
  public float CurrentSpeed { get; private set; }
  public float CurrentAngle { get; private set; }
  public float VerticalSpeed { get; private set; }


  /// <summary>
  /// Constructor.
  /// </summary>
  /// <param name="target">Target to record.</param>
  /// <param name="recordDuration">Duration of the recording.</param>
  public MovementRecorder(Transform target, float recordDuration)
  {
    m_target = target;
    m_recordDuration = recordDuration;
    m_lastPosition = m_target.position;
    InitQueue();
  }

  /// <summary>
  /// Reset all recorded informations.
  /// </summary>
  public void Reset()
  {
    m_lastPosition = m_target.position;
    m_lastFramesData.Clear();
    m_lastFramesDuration = 0.0f;
    InitQueue();
  }

  /// <summary>
  /// Add dummy datas into queue.
  /// </summary>
  private void InitQueue()
  {
    float deltaTime = Time.fixedDeltaTime;
    // Pre-fills the window with stationary samples so that averages start at zero. For example,
    // 0.5 s at a fixed step of 0.02 s gives 25 entries. A duration shorter than one step adds
    // none.
    int iterations = (int)(m_recordDuration / deltaTime);
    FrameMoveData frameData = new FrameMoveData(m_target.position, Vector3.zero, 0.0f, deltaTime);
    for (int i = 0; i < iterations; i++)
    {
      m_lastFramesData.Enqueue(frameData);
      m_lastFramesDuration += deltaTime;
    }
  }

  /// <summary>
  /// Compute movement informations for current frame.
  /// </summary>
  /// <param name="recordDuration">Duration of the recording.</param>
  public void Update(float recordDuration)
  {
    if (m_target == null) return;
    m_recordDuration = recordDuration;
    // Per-frame displacement in world units. Later steps divide by deltaTime to get rates.
    Vector3 move = m_target.position - m_lastPosition;
    m_lastPosition = m_target.position;

    m_frameData.position = m_target.position;
    m_frameData.move = move;
    m_frameData.speed = move.magnitude;
    m_frameData.deltaTime = Time.deltaTime;

    UpdateQueue(new FrameMoveData(m_frameData.position, m_frameData.move, m_frameData.speed, m_frameData.deltaTime));
    UpdateAverages(m_recordDuration);
  }

  /// <summary>
  /// Updates queue with new data.
  /// </summary>
  /// <param name="newFrameData">Data to add to queue.</param>
  private void UpdateQueue(FrameMoveData newFrameData)
  {
    float currentDeltaTime = newFrameData.deltaTime;
    m_lastFramesData.Enqueue(newFrameData);
    m_lastFramesDuration += currentDeltaTime;

    FrameMoveData oldestMovement = m_lastFramesData.Peek();
    // Drops the oldest samples until the window fits the duration. A frame longer than the whole
    // duration can empty the queue, and UpdateAverages returns early in that case.
    while (m_lastFramesDuration > m_recordDuration && m_lastFramesData.Count > 0)
    {
      m_lastFramesDuration -= oldestMovement.deltaTime;
      m_lastFramesData.Dequeue();
      if (m_lastFramesData.Count == 0) break;
      oldestMovement = m_lastFramesData.Peek();
    }
  }

  /// <summary>
  /// Update averages informations.
  /// </summary>
  /// <param name="lastXseconds">Duration of the recording (last x seconds from now).</param>
  private void UpdateAverages(float lastXseconds)
  {
    if (m_lastFramesData.Count == 0) return;

    // Compute averages
    Vector3 avgMove = Vector3.zero;
    float avgSpeed = 0f;
    float avgAngle = 0f;
    float avgVerticalSpeed = 0f;

    FrameMoveData prevMove = m_lastFramesData.Peek();
    foreach (FrameMoveData mov in m_lastFramesData)
    {
      float speed = mov.speed / mov.deltaTime;
      avgMove += mov.move / mov.deltaTime;
      avgSpeed += speed;
      // The first entry is compared with itself and adds zero. Each turn is weighted by that
      // frame's speed, so turns made while nearly still count little.
      avgAngle += Vector3.SignedAngle(prevMove.move, mov.move, Vector3.up) * speed;
      // Unlike the other sums, this is raw displacement per frame and is not divided by deltaTime.
      avgVerticalSpeed += mov.move.y;

      prevMove = mov;
    }
    CurrentSpeed = avgSpeed / m_lastFramesData.Count;
    CurrentDirection = (avgMove / (float)m_lastFramesData.Count).normalized;
    CurrentAngle = avgAngle / (float)m_lastFramesData.Count;
    VerticalSpeed = avgVerticalSpeed / (float)m_lastFramesData.Count;
  }
}
