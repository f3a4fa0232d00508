using Photon.Pun;
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;
using Galnovo;

/// <summary>
/// Script to synchronize between network the Transform (position, rotation) and RigidBody (velocity)
/// This is used for all vehicles.
/// Each client has its own copy of all vehicles.
/// When a client updates its vehicle, it sends its position to other clients.
/// Other clients receive the update and apply it to the local copy of the vehicle.
/// This is a lot easier than having eah client responding to inputs... since players would see the effect of their inputs with a lag.
/// Instead, we send the result of the physics engine to other clients for smooth movement.
/// We then move each newly received positions with an extrpolation algorythm that tries to predict where the vehicle would be at the local time.
/// </summary>
public class GkNetTransformSync : MonoBehaviour, IPunObservable, IGkNetRpc
{
    /// <summary>
    /// Component that will be synchronized.
    /// Synchronizing the rigidBody is better but more expensive
    /// </summary>
    public enum ComponentToSynchronize
    {
        TRANSFORM = 0,
        RIGIDBODY = 1
    }

    /// <summary>
    /// State of the vehicle that is synchronized with other clients.
    /// </summary>
    private struct State
    {
        /// <summary>
        /// Network time of the state of the vehicle
        /// </summary>
        public double Timestamp;
        /// <summary>
        /// Position of the vehicle
        /// </summary>
        public Vector3 Position;
        /// <summary>
        /// Velocity of the vehicle
        /// </summary>
        public Vector3 Velocity;
        /// <summary>
        /// Rotation of the vehicle
        /// </summary>
        public Quaternion Rotation;

        public State(double timestamp, Vector3 position, Vector3 velocity, Quaternion rotation)
        {
            Timestamp = timestamp;
            Position = position;
            Velocity = velocity;
            Rotation = rotation;
        }

        public override string ToString()
        {
            return $"Time: {Timestamp}, Pos: {Position}, Velocity: {Velocity}, Rot: {Rotation}";
        }
    }

    /// <summary>
    /// Maximum amout of time to predict a new position for a vehicle.
    /// Don't predict too far or the vehicle will explode to infinity when the local client loses connectivity.
    /// </summary>
    private const float MAX_EXTRAPOLATION_DELAY = 0.5f;
    // Storage of all latest states received from the network
    private List<State> m_states = new List<State>();
    // Last stored position of the object to reocmpute velocity
    private Vector3 m_previousPosition = Vector3.negativeInfinity;
    // Last stored velocity of the object to reocmpute velocity
    private Vector3 m_velocity = Vector3.zero;
    // Unscaled time at which m_previousPosition was stored
    private float m_previousPositionTime = 0;
    // Maximum number of stored states.
    private const int MAX_STORED_STATES = 10;
    // Cache of the transform component
    private Transform m_transform;
    // Cache of the rigidBody component if needed
    private Rigidbody m_rigidBody;
    // What component will be synchronized during network
    private ComponentToSynchronize m_componentToSynchronize;
    // Time of the last synchro
    private float m_lastSendTime = 0;
    // When synchronizing a RIgidBody on FixedUpdate, check that the vehicle is not overlapping a map wall...
    // To do that, use a layerMask to only test the map
    private static int m_sceneryLayerMask;
    // Delay to wait between 2 synchronization
    private const float DELAY_BETWEEN_SYNCHRO_MESSAGES = 0.1f;
    // Called once, after the next received position has been applied
    private System.Action m_positionUpdateOnceCallback;

    /// <summary>
    /// When this script is attached, a component can be synchronized.
    /// </summary>
    public void SetComponentToSynchronize(ComponentToSynchronize component)
    {
        m_componentToSynchronize = component;
    }

    /// <summary>
    /// Teleport to a new place. Immediately clear all buffered old states
    /// </summary>
    public void ForceTeleport()
    {
        m_states.Clear();
        m_previousPosition = Vector3.negativeInfinity;
        m_velocity = Vector3.zero;
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (!enabled)
        {
            return;
        }
        if (stream.IsWriting == false)
        {
            Vector3 position = (Vector3)stream.ReceiveNext();
            Vector3 velocity = (Vector3)stream.ReceiveNext();
            Quaternion rotation = (Quaternion)stream.ReceiveNext();
            // Received states are stamped with the server send time, so prediction works on the
            // shared network clock instead of arrival time.
            AddState(new State(info.SentServerTime, position, velocity, rotation));

            return;
        }

        if (m_componentToSynchronize == ComponentToSynchronize.RIGIDBODY)
        {
            stream.SendNext(m_rigidBody.position);
            stream.SendNext(m_rigidBody.velocity);
            stream.SendNext(m_rigidBody.rotation);
        }
        else
        {
            // The transform path derives velocity from the position change since the previous
            // send, divided by the elapsed time, so its units are per second.
            UpdatePreviousPositionAndVelocityFromTransform();
            stream.SendNext(m_transform.position);
            stream.SendNext(m_velocity);
            stream.SendNext(m_transform.rotation);
        }
    }

    public bool OnRpc(byte rpcId, object[] p)
    {
        // The id lookup runs on every incoming call; an unknown name yields 255 and no match.
        if (rpcId == GkNetRpc.GetRpcId("RPCSynchro"))
        {
            // Argument order must match the send order in FixedUpdatePia: time, position,
            // velocity, rotation.
            RPCSynchro((double)p[0], (Vector3)p[1], (Vector3)p[2], (Quaternion)p[3]);
            return true;
        }

        return false;
    }

    public void RegisterPositionUpdateOnce(System.Action callback)
    {
        m_positionUpdateOnceCallback += callback;
    }

    private void Awake()
    {
        m_transform = transform;
        m_rigidBody = GetComponent<Rigidbody>();
        // Stored in a static field, so every instance overwrites it with the same mask.
        m_sceneryLayerMask = LayerMask.GetMask("ColMainTarmac", "ColMainDirt", "ColGrass", "ColWall", "ColMud", "ColDirt", "ColSnow", "ColWood");
    }

    private void OnEnable()
    {
        // Stale states from before the object was disabled would otherwise pull it back toward an
        // old place.
        ForceTeleport();
    }

    private void FixedUpdate()
    {
        //If we are not connected to any network, don't do anything
        if (GkNetMgr.Instance.IsDisconnected)
        {
            return;
        }

        //Otherwise send our object to all the network
        //or show the last received position of others players
        switch (GkNetMgr.Instance.Network)
        {
            case GkNetMgr.NetworkType.PHOTON_CLOUD:
                FixedUpdatePhoton();
                break;

            case GkNetMgr.NetworkType.NINTENDO_SWITCH_LOCAL_WIRELESS:
                FixedUpdatePia();
                break;

            default:
                break;
        }
    }

    private void FixedUpdatePhoton()
    {
        MoveRemoteObject();
    }

    private void FixedUpdatePia()
    {
        if (GkNetMgr.Instance.IsGameObjectMine(gameObject))
        {
            //I am the object owner, send my position to other peers
            //Don't send position to peers on every FixedUpdate... it is too much
            if (Time.fixedUnscaledTime - m_lastSendTime >= DELAY_BETWEEN_SYNCHRO_MESSAGES)
            {
                // Uses unscaled time so pausing or slowing the game does not change the send rate
                // of one message per 0.1 s.
                m_lastSendTime = Time.fixedUnscaledTime;

                if (m_componentToSynchronize == ComponentToSynchronize.RIGIDBODY)
                {
                    GkNetMgr.Instance.RpcLessImportant(
                        this,
                        nameof(RPCSynchro),
                        RpcTarget.Others,
                        1,
                        GkNetMgr.Instance.GetNetworkTime(),
                        m_rigidBody.position,
                        m_rigidBody.velocity,
                        m_rigidBody.rotation);

                }
                else
                {
                    UpdatePreviousPositionAndVelocityFromTransform();
                    GkNetMgr.Instance.RpcLessImportant(
                        this,
                        nameof(RPCSynchro),
                        RpcTarget.Others,
                        1,
                        GkNetMgr.Instance.GetNetworkTime(),
                        m_transform.position,
                        m_velocity,
                        m_transform.rotation);
                }
            }
        }
        else
        {
            //If it is not my object, read the latest received states and move towards the future for smoothing.
            MoveRemoteObject();
        }
    }

    [PunRPC]
    private void RPCSynchro(double time, Vector3 position, Vector3 velocity, Quaternion rotation)
    {
        AddState(new State(time, position, velocity, rotation));
    }

    private void MoveRemoteObject()
    {
        //If it is my own object, don't do anything
        //If there is no state yet, don't do anything
        if (GkNetMgr.Instance.IsGameObjectMine(gameObject) || m_states.Count == 0)
        {
            return;
        }
        //Position at which we began to delay.
        double interpolationTime = GkNetMgr.Instance.GetNetworkTime() - GkNetMgr.Instance.BackInTimeDelay;
        //We can't go back in time, so we always use extrapolation to "forward in time" the last position received.
        MoveTowardsFuturePosition(interpolationTime);
    }

    /// <summary>
    /// Moves the object smoothly towards the state predicted a little ahead of the given time.
    /// When a rigidBody is present, the movement is corrected so that it doesn't push the vehicle into the scenery.
    /// </summary>
    /// <param name="interpolationTime"></param>
    private void MoveTowardsFuturePosition(double interpolationTime)
    {
        float extrapolationTime = GamePreferences.NetNewSyncExtrapolationTime.Value;
        double timeToExtrapolate = interpolationTime + extrapolationTime;

        State stateToExtrapolate = ComputeState(timeToExtrapolate);

        // Moves a fraction of the way each physics step, so the target is reached in about
        // extrapolationTime; e.g. 0.02 s steps with 0.1 s gives 0.2 per step. An extrapolation
        // time of zero makes this ratio infinite.
        var extrapolationRatio     = Time.fixedDeltaTime / extrapolationTime;

        Vector3    nextPosition;
        Quaternion nextRotation;
        Vector3    nextVelocity;

        nextPosition = Vector3.Lerp(m_transform.position, stateToExtrapolate.Position, extrapolationRatio);
        nextRotation = Quaternion.Slerp(m_transform.rotation, stateToExtrapolate.Rotation, extrapolationRatio);
        nextVelocity = Vector3.Lerp(m_velocity,           stateToExtrapolate.Velocity, extrapolationRatio);

        // When using a Rigidbody, make sure we are not moving into the scenery :
        if (m_rigidBody != null)
        {
            Vector3       delta       = nextPosition - m_transform.position ;
            RaycastHit    hit         ;

            // The sweep only runs with a Rigidbody, and only scenery-layer hits correct the move;
            // hits on other cars are ignored.
            if (m_rigidBody.SweepTest(delta, out hit, delta.magnitude, QueryTriggerInteraction.Ignore)
                && ((1 << hit.collider.gameObject.layer) & m_sceneryLayerMask) != 0)
            {
                var hitNormal = hit.normal;

                // Cancel the movement in the direction of the wall
                float vdot = -Vector3.Dot(delta, hitNormal);

                // Removes the part of the step that goes into the wall normal; e.g. delta (0,0,-1)
                // against normal (0,0,1) gives vdot 1, leaving no motion into the wall.
                nextPosition += hitNormal * vdot;
            }
        }

        SetCoordinates(nextPosition, nextRotation, nextVelocity);

        System.Action positionUpdateOnceCallback = m_positionUpdateOnceCallback;
        m_positionUpdateOnceCallback = null;
        positionUpdateOnceCallback?.Invoke();

        // The smoothed velocity is kept so the next step lerps from it instead of from the physics
        // velocity.
        m_velocity = nextVelocity;
    }

    /// <summary>
    /// Computes the state of the object at the given time from the stored states.
    /// If the time is ahead of the latest known state, the state is extrapolated from it,
    /// otherwise it is interpolated between the 2 stored states around the time.
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    private State ComputeState(double time)
    {
        // Starts from the newest state so fields the loop does not set keep real values.
        var computedState = m_states[0];

        // States are sorted newest first, so the first one at or before the target time is the
        // closest older one.
        for (int i = 0; i < m_states.Count; i++)
        {
            State stateOld = m_states[i];
            //Use the first stored state that is not newer than the target time, or the oldest stored state
            if (stateOld.Timestamp <= time || i == m_states.Count - 1)
            {
                // Index 0 means the target is later than every stored state, or only one state
                // exists.
                if (i == 0)
                {
                    //The target time is ahead of the latest known state of the object, we need to extrapolate
                    //We compute the delay we want to extrapolate, based on the time difference between the "time" we want to know, and the oldState "time" we already know.
                    float extrapolationDelay = (float)(time - stateOld.Timestamp);

                    if (extrapolationDelay > MAX_EXTRAPOLATION_DELAY)
                    {
                        // Caps prediction at 0.5 s so a stalled sender does not fling the car far
                        // along its last velocity.
                        extrapolationDelay = MAX_EXTRAPOLATION_DELAY;
                    }

                    // Linear Speed...
                    computedState.Position = stateOld.Position + stateOld.Velocity * extrapolationDelay;
                    computedState.Velocity = stateOld.Velocity;
                    computedState.Timestamp = time;

                    // Angular Velocity...
                    if (m_states.Count > 1)
                    {
                        //Use the previous stored state to extrapolate the rotation
                        State stateNew = m_states[1];

                        float timeDistance = (float)(stateOld.Timestamp - stateNew.Timestamp);
                        // Ratio beyond 1 continues the turn seen between the two newest states;
                        // e.g. 0.1 s apart and 0.05 s ahead gives 1.5. Two states with equal
                        // timestamps make this divide by zero.
                        float lerpTime = (extrapolationDelay + timeDistance) / timeDistance;

                        computedState.Rotation = Quaternion.SlerpUnclamped(stateNew.Rotation, stateOld.Rotation, lerpTime);
                    }
                    else
                    {
                        computedState.Rotation = stateOld.Rotation;
                    }
                    break;
                }

                //Interpolate between the 2 known states on either side of the target time
                State stateNewer = m_states[i - 1];
                //This var indicates how close between stateOld and stateNewer we want to compute the state using time
                //If it is 0, use stateOld
                //If it is 1, use stateNewer
                //If it is 0.5, use the position half way between stateOld and stateNewer
                float timeFactor = (float)((time - stateOld.Timestamp) / (stateNewer.Timestamp - stateOld.Timestamp));
                computedState.Position = Vector3.Lerp(stateOld.Position, stateNewer.Position, timeFactor);
                computedState.Rotation = Quaternion.Slerp(stateOld.Rotation, stateNewer.Rotation, timeFactor);
                computedState.Velocity = Vector3.Lerp(stateOld.Velocity, stateNewer.Velocity, timeFactor);
                computedState.Timestamp = time;
                break;
            }
        }

        return computedState;
    }

    private void SetCoordinates(Vector3 position, Quaternion rotation, Vector3 velocity)
    {
        if (m_componentToSynchronize == ComponentToSynchronize.RIGIDBODY)
        {
            m_rigidBody.position = position;
            m_rigidBody.rotation = rotation;
            // Only the Rigidbody path applies velocity; the transform path moves position and
            // rotation alone.
            m_rigidBody.velocity = velocity;
        }
        else
        {
            m_transform.position = position;
            m_transform.rotation = rotation;
        }
    }

    private void UpdatePreviousPositionAndVelocityFromTransform()
    {
        Vector3 currentPos = m_transform.position;
        float currentTime = Time.unscaledTime;
        // negativeInfinity marks "no previous sample", so the first call after a reset reports
        // zero velocity instead of an infinite jump.
        if (m_previousPosition.x == float.NegativeInfinity || currentTime <= m_previousPositionTime)
        {
            m_velocity = Vector3.zero;
        }
        else
        {
            m_velocity = (currentPos - m_previousPosition) / (currentTime - m_previousPositionTime);
        }
        m_previousPosition = currentPos;
        m_previousPositionTime = currentTime;
    }

    //Each state is stored with its time, and sorted in the list in order to make code faster (and don't have to search for min/max)
    private void AddState(State state)
    {
        // Drops the oldest entry before inserting to stay within 10 states.
        if (m_states.Count == MAX_STORED_STATES)
        {
            m_states.RemoveAt(MAX_STORED_STATES - 1);
        }
        if (m_states.Count == 0)
        {
            m_states.Add(state);
        }
        else
        {
            // Inserts before the first older state to keep newest first. A state not newer than
            // every stored one is never added, including duplicates of a timestamp.
            for (int i = 0; i < m_states.Count; ++i)
            {
                if (state.Timestamp > m_states[i].Timestamp)
                {
                    m_states.Insert(i, state);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Dev code to log a message
    /// </summary>
    /// <param name="msg">message toolog</param>
    [Conditional("DEVELOPMENT_BUILD"), Conditional("UNITY_EDITOR")]
    private void Log(string msg)
    {
        Galnovo.Log.Error(gameObject + ": " + msg, LogTag.NetTransformSync);
    }
}
