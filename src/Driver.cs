/*
 * Runs a kart's driver: control and invulnerability toggles, network replay of drift and effect
 * events, and kart-to-kart collision handling. A locally detected hit becomes a pooled
 * CollisionData, is sent by RPC, is recorded in the static StoredCollision list and goes to
 * ProcessCollision. A received RPCCollisionEnter follows the same steps without resending. The
 * shared list lets a client drop a collision it already handled from the other side within 0.3 of
 * network time, and skip duplicate impact effects for the same fixed step. ProcessCollision picks
 * the outcome from both karts' bonuses and calls ApplyCollisionAttack with this driver as
 * attacker.
 */
using System.Collections;
using System.Collections.Generic;

using Photon.Pun;

using UnityEngine;

using Galnovo;
using Galnovo.Relays;

public class Driver : MonoBehaviour, IGkNetRpc
{
  #region Public Properties
  public int Id { get; set; }
  public int LocalHumanId { get; set; }
  private int m_localId = -1;
  /// <summary>
  /// Looked up on first read and cached, with -1 meaning not fetched yet. Id must therefore be set
  /// before the first read. A lookup that returns -1 is repeated on every read.
  /// </summary>
  public int LocalId
  {
    get
    {
      if ( m_localId == -1 )
      {
        m_localId = Singleton<GameManager>.Instance.GameMode.GetLocalDriverIndexFromDriverId(Id);
      }
      return m_localId;
    }
  }
  public Kart Kart { get; set; }
  public VibrationManager VibrationManager
  {
    get
    {
      return m_vibrationManager;
    }
    set
    {
      m_vibrationManager = value;
    }
  }
  public MenuHDPlayerRaceHUD Hud { get; set; }
  public bool IsAi { get; set; }
  /// <summary>
  /// Both setters write IsAi, so IsHuman and IsAi never disagree; IsLocal and IsRemote work the
  /// same way.
  /// </summary>
  public bool IsHuman { get { return !IsAi; } set { IsAi = !value; } }
  public bool IsLocal { get; set; }
  public bool IsRemote { get{ return !IsLocal; } set{ IsLocal = !value; } }
  public E_AILevel AiLevel { get; set; }
  public RcController RcController { get; private set; }
  #endregion

  #region Public Methods
  /// <summary>
  /// Listeners receive the other Driver each time this driver's ProcessCollision handles a
  /// kart-to-kart hit. The register flag is passed straight to the relay.
  /// </summary>
  public void RegisterCollisionsBetweenKarts(System.Action<Driver> callback, bool register)
  {
    m_collisionsBetweenDriversRelay.RegisterListener(callback, register);
  }
  public bool IsInvulnerable { get { return m_invulnerable; } }
  /// <summary>
  /// Vehicle steering physics and bonus use are switched together with the flag.
  /// </summary>
  public void SetControlActive(bool value) 
  { 
    m_activeControl = value; 
    Kart.GetVehiclePhysic().SetControlActive(value); 
    Kart.GetBonusMgr().SetBonusUseActive(value); 
  }

  public bool IsControlActive { get { return m_activeControl; } }

  /// <summary>
  /// Invulnerability is nothing more than moving the body and wheels to the no-collision layers.
  /// EnableCollision keeps m_invulnerable as the inverse.
  /// </summary>
  public void SetInvulnerabilityActive(bool value)
  {
    EnableCollision(!value);
  }

  /// <summary>
  /// A running blink timer is stopped and restarted, not stacked. A second call therefore counts
  /// the duration again from now.
  /// </summary>
  public void ActivateBlinkingInvulnerability()
  {
    if ( ( m_invulnerable == false ) )
      SetInvulnerabilityActive(true);

    Kart.FxMgr.SetBlinkingFXActive(true);

    if(m_blinkingInvulnerability != null)
      StopCoroutine(m_blinkingInvulnerability);

    m_blinkingInvulnerability = StartCoroutine(BlinkingInvulnerabilityTimer());
  }

  /// <summary>
  /// Does nothing if no blink timer is running. Invulnerability set directly with
  /// SetInvulnerabilityActive is left as it is.
  /// </summary>
  public void StopBlinkingInvulnerability()
  {
    if(m_blinkingInvulnerability != null)
    {
      StopCoroutine(m_blinkingInvulnerability);

      Kart.FxMgr.SetBlinkingFXActive(false);

      SetInvulnerabilityActive(false);

      m_blinkingInvulnerability = null;
    }
  }

  #endregion
  
  #region Stored Collision

  /// <summary>
  /// Records a handled collision so the same event, arriving both by local detection and by RPC, is
  /// applied only once. Reset clears nothing, so StoreCollision assigns every field.
  /// </summary>
  private class StoredCollision : PoolManager.IObject
  {
    public int DriverId1 { get; set; }
    public int DriverId2 { get; set; }
    public float NetworkTime { get; set; }
    public float FixedTime { get; set; }
    public bool WasDetectedLocally { get; set; }
    public bool HasGottenLocalAndRemoteSync { get; set; }

    public void Reset() { }

    public override string ToString()
    {
      return string.Format("DriverId2 {0}, DriverId2 {1}, NetworkTime {2}, FixedTime {3}, WasDetectedLocally {4}, HasGottenLocalAndRemoteSync {5}",
                           DriverId1, DriverId2, NetworkTime, FixedTime, WasDetectedLocally, HasGottenLocalAndRemoteSync);
    }
  }

  /// <summary>
  /// Static, so it is shared by every Driver on this client. A record stored by one kart is found
  /// by the other kart's lookup.
  /// </summary>
  private static System.Collections.Generic.List<StoredCollision> s_storedCollisions = new System.Collections.Generic.List<StoredCollision>();

  /// <summary>
  /// Per-event payload, acquired from the pool and released at the end of ProcessCollision.
  /// </summary>
  private class CollisionData : PoolManager.IObject
  {
    public int DriverId1 { get; set; }
    public int DriverId2 { get; set; }
    public UnityEngine.Vector3 RelativeVelocity { get; set; }
    public UnityEngine.Vector3 ContactPoint { get; set; }
    public float FixedTime { get; set; }

    public void Reset() { }

    public override string ToString()
    {
      return string.Format("Driver1 {0}, Driver2 {1}, RelativeVelocity {2}, ContactPoint {3}, FixedTime {4}",
                           DriverId1, DriverId2, RelativeVelocity, ContactPoint, FixedTime);
    }
  }

  /// <summary>
  /// Window of network time used both for matching stored records and for pruning them.
  /// </summary>
  private const float MAX_COLLISIONS_STORAGE_TIME = 0.3f;
  #endregion

  #region Private Members Vars 
  [SerializeField]
  private float               m_landingCollisionMinStrength = 20.0f;
  [SerializeField]
  private CollisionAttack m_CollisionAttack;
  [SerializeField]
  private CollisionSameStrength m_CollisionSameStrength;
  private VibrationManager    m_vibrationManager;
  private string m_pseudo;
  private UnityEngine.Color         m_pseudoColor;

  /// <summary>
  /// Filled in Awake by LayerMask.NameToLayer, which gives -1 for an unknown layer name.
  /// </summary>
  private int  m_vehicleLayer;
  private int  m_wallLayer;
  private int  m_wheelLayer;
  private int  m_wheelNoCollLayer;
  private int  m_vehicleNoCollLayer;
  private Galnovo.Relays.Relay<Driver> m_collisionsBetweenDriversRelay = new Galnovo.Relays.Relay<Driver>();

  private bool    m_activeControl = true;

  [SerializeField]
  private LayerMask m_roadMask;

  private bool    m_invulnerable = false;
  [SerializeField]
  private float   m_blinkingInvulnerabilityDuration = 1.0f;
  private Coroutine m_blinkingInvulnerability;

  #endregion

  #region RPCs

  /// <summary>
  /// Compares rpcId against each name's id in turn. Each argument is cast directly, so the sender's
  /// argument order and types must match or an InvalidCastException is thrown. Returns false for
  /// ids not handled here.
  /// </summary>
  public bool OnRpc( byte rpcId, object[] p )
  {
    if ( rpcId == GkNetRpc.GetRpcId( "RPCCollisionEnter" ) )
      RPCCollisionEnter( (Vector3)p[ 0 ], (int)p[ 1 ], (int)p[ 2 ], (Vector3)p[ 3 ], (float)p[ 4 ] );
    else if ( rpcId == GkNetRpc.GetRpcId( "DoDriftLanding" ) )
      DoDriftLanding( (float)p[ 0 ], (float)p[ 1 ] );
    else if ( rpcId == GkNetRpc.GetRpcId( "DoDriftStartDescending" ) )
      DoDriftStartDescending( (float)p[ 0 ], (float)p[ 1 ], (float)p[ 2 ] );
    else if ( rpcId == GkNetRpc.GetRpcId( "DoDriftJump" ) )
      DoDriftJump(  );
    else if ( rpcId == GkNetRpc.GetRpcId( "DoDriftInTheAir" ) )
      DoDriftInTheAir((float)p[0], (float)p[1]);
    else if ( rpcId == GkNetRpc.GetRpcId( "StopKartFx" ) )
      StopKartFx( (byte)p[ 0 ] );
    else if ( rpcId == GkNetRpc.GetRpcId( "PlayKartFx" ) )
      PlayKartFx( (byte)p[ 0 ] );
    else
      return false;

    return true;
  }

  [PunRPC]
  private void RPCCollisionEnter(Vector3 point, int driverId1, int driverId2, Vector3 relativeVelocity, float fixedTime)
  {
    if (driverId2 >= 0)
    {
      if ((FindStoredNetworkCollision(driverId1, driverId2, true) != null)) // We already check for other driver remote collision, ignore! 
      {
        return;
      }
    }

    // Rebuilds the same payload OnCollisionEnter builds locally.
    var colData = PoolManager.Acquire<CollisionData>();
    colData.ContactPoint = point;
    colData.DriverId1 = driverId1;
    colData.DriverId2 = driverId2;
    colData.RelativeVelocity = relativeVelocity;
    colData.FixedTime = fixedTime;

    // Stored as not locally detected, so a later local OnCollisionEnter for this pair finds it and
    // stops.
    StoreCollision(colData.DriverId1, colData.DriverId2, (float)GkNetMgr.Instance.GetNetworkTime(), fixedTime, false);

    ProcessCollision(colData);
  }
  /// <summary>
  /// The drift RPCs only forward their arguments to Kart, replaying the owner's drift step on this
  /// copy.
  /// </summary>
  [PunRPC]
  private void DoDriftJump()
  {
    Kart.DriftJump();
  }
  [PunRPC]
  private void DoDriftInTheAir(float steering, float driftTriggerThreshold)
  {
    Kart.DriftInTheAir(steering, driftTriggerThreshold);
  }
  [PunRPC]
  private void DoDriftStartDescending(float driftInputHeld, float steering, float driftTriggerThreshold)
  {
    Kart.DriftStartDescending(driftInputHeld, steering, driftTriggerThreshold);
  }

  [PunRPC]
  private void DoDriftLanding(float steering, float driftTriggerThreshold)
  {
    Kart.DriftLanding(steering, driftTriggerThreshold);
  }

  /// <summary>
  /// The effect arrives as a byte and is cast back to eKartFx, so both ends need the same enum
  /// numbering.
  /// </summary>
  [PunRPC]
  private void PlayKartFx(byte fx)
  {
    Kart.FxMgr.PlayKartFx((eKartFx)fx, false);
  }

  [PunRPC]
  private void StopKartFx(byte fx)
  {
    Kart.FxMgr.StopKartFx((eKartFx)fx, false);
  }

  #endregion

  #region Unity Methods

  /// <summary>
  /// Returns each stored record to the pool before emptying the shared list.
  /// </summary>
  public static void ClearStoredCollisions()
  {
    foreach (var col in s_storedCollisions)
    {
      PoolManager.Release(col);
    }
    s_storedCollisions.Clear();
  }


  private void Awake()
  {
    m_vehicleLayer = LayerMask.NameToLayer( "Vehicle" );
    m_vehicleNoCollLayer = LayerMask.NameToLayer( "VehicleNoColl" );
    m_wheelLayer = LayerMask.NameToLayer( "Wheel" );
    m_wheelNoCollLayer = LayerMask.NameToLayer( "WheelNoColl" );
    m_wallLayer = LayerMask.NameToLayer( "ColWall" );
    RcController = GetComponent<RcController>();
  }

  /// <summary>
  /// Stops a running blink timer. The blink effect and layers are not reset here.
  /// </summary>
  private void OnDestroy()
  {
    if(m_blinkingInvulnerability != null)
      StopCoroutine(m_blinkingInvulnerability);
  }
  #endregion
  
  #region Driving behaviours
  /// <summary>
  /// VelocityChange ignores mass, so the vector is added directly to the body's velocity.
  /// </summary>
  private void ApplyImpulseToOther(Rigidbody other_body, Vector3 direction)
  {
    other_body.AddForce(direction, ForceMode.VelocityChange);
  }
  
  /// <summary>
  /// Collision is toggled only by layer. Body and wheels move together between their normal and
  /// NoColl layers.
  /// </summary>
  private void EnableCollision(bool value)
  {
    m_invulnerable = !value;
    if (value)
    {
      gameObject.layer = m_vehicleLayer;
      Kart.GetVehiclePhysic().SetWheelsLayer(m_wheelLayer);
    }
    else
    {
      gameObject.layer = m_vehicleNoCollLayer;
      Kart.GetVehiclePhysic().SetWheelsLayer(m_wheelNoCollLayer);
    }
  }
  
  /// <summary>
  /// Slows the kart through the physics damping, using m_StopForceFactor for m_StopDuration,
  /// instead of zeroing its velocity.
  /// </summary>
  private void StopVehicle()
  {
    Kart.GetVehiclePhysic().EnableVelocityDamping(m_CollisionAttack.m_StopForceFactor, m_CollisionAttack.m_StopDuration);
  }


  /// <summary>
  /// A distance test, not a physics query. It returns true when any other driver's body centre is
  /// within one diameter of this one, compared squared. With radius 0.5, any kart closer than 1.0
  /// counts.
  /// </summary>
  private bool IsInCollision()
  {
    float diameter = 2 * Kart.GetVehiclePhysic().radius;
    float squareDist = diameter * diameter;
    Vector3 pos = Kart.GetVehiclePhysic().GetVehicleBodyTransform().position;

    foreach (Driver drv in Singleton<GameManager>.Instance.GameMode.Drivers.Values)
    {
      if (drv != this)
      {
        if ((drv.Kart.GetVehiclePhysic().GetVehicleBodyTransform().position - pos).sqrMagnitude <= squareDist)
        {
          return true;
        }
      }
    }

    return false;
  }

  

  /// <summary>
  /// Gives the rate at which the distance between a and b grows along the line from b to a, so
  /// positive means separating. If both bodies share a position, Normalize yields a zero vector and
  /// the result is 0.
  /// </summary>
  private float CalcRelativeLateralVelocity(Rigidbody a, Rigidbody b)
  {
    Vector3 dir = (a.transform.position - b.transform.position);
    dir.Normalize();
    return Vector3.Dot(a.velocity, dir) - Vector3.Dot(b.velocity, dir);
  }

  /// <summary>
  /// Classifies where the victim sits around the attacker. It then pushes, slows and may spin the
  /// victim, and damps both karts' yaw. Nothing happens when the victim is 0.5 or more above or
  /// below in the attacker's local frame.
  /// </summary>
  private void ApplyCollisionAttack(Driver attacker, Driver victim, Vector3 relativeVelocity, bool victimSpin, bool victimSalto, bool areSameStrength)
  {
    RcVehiclePhysic attackerPhysics = attacker.Kart.GetVehiclePhysic();
    Rigidbody attackerRigiBody = attackerPhysics.GetVehicleBody();
    RcVehiclePhysic victimPhysics = victim.Kart.GetVehiclePhysic();
    Rigidbody victimRigiBody = victimPhysics.GetVehicleBody();

    bool attackerInverseForward = true;
    bool victimStopped = true;

    // Gives the victim's position in the attacker's local frame: x right, y up, z forward.
    Vector3 dir = attackerRigiBody.transform.InverseTransformPoint(victimRigiBody.transform.position);
    if (Mathf.Abs(dir.y) < .5f) // not salto
    {
      float spinDir = -m_CollisionAttack.m_SpinSpeed;
      float relativeVelocityAlongAttackRight = 0f;
      // 90 means straight ahead, 0 to the right, -90 behind and ±180 to the left. The exact
      // boundaries 45, 135, -45 and -135 match none of the first three ranges and fall into the
      // last branch. For example, dir (1, 0, 1) gives 45 and is handled there.
      float dirAngle = Mathf.Rad2Deg * Mathf.Atan2(dir.z, dir.x); // Angle on horizontal plane (in deg)
      Vector3 attackVelocity;
      Transform attackerTransform = attackerRigiBody.transform;
      // Victim ahead of the attacker: pushed along the attacker's forward and not slowed
      // afterwards. For a relative speed of 20, the equal-strength defaults give 1 × 0.03 × 20 =
      // 0.6, and the attack defaults give 5 × 0.03 × 20 = 3. A factor of 0 keeps the base impulse.
      if (dirAngle > 45f && dirAngle < 135f) // Back
      {
        float magnitude = relativeVelocity.magnitude;
        if (areSameStrength)
        {
          float impulse = m_CollisionSameStrength.m_ForwardImpulse;
          if (m_CollisionSameStrength.m_ForwardImpulseSpeedFactor > 0f) 
            impulse *= (m_CollisionSameStrength.m_ForwardImpulseSpeedFactor * magnitude);
          attackVelocity = attackerTransform.forward * impulse;
        }
        else
        {
          float impulse = m_CollisionAttack.m_ForwardImpulse;
          if (m_CollisionAttack.m_ForwardImpulseSpeedFactor > 0f) 
            impulse *= (m_CollisionAttack.m_ForwardImpulseSpeedFactor* magnitude);
          attackVelocity = attackerTransform.forward * impulse;
        }

        victimStopped = false;
      }
      else if (dirAngle > -45f && dirAngle < 45f) // Front
      {
        if (areSameStrength)
        {
          relativeVelocityAlongAttackRight = CalcRelativeLateralVelocity(attackerRigiBody, victimRigiBody);
          if (relativeVelocityAlongAttackRight < 1f)
          {
            return;
          }
        }
        attackVelocity = attackerTransform.right * m_CollisionAttack.m_LateralImpulse;
      }
      else if (dirAngle > -135f && dirAngle < -45f) // Right
      {
        if (areSameStrength)
        {
          return; // forward impulse cancels rear impulse
        }
        attackerInverseForward = false;
        attackVelocity = -attackerTransform.forward * m_CollisionAttack.m_ForwardImpulse;
        attackerPhysics.m_DebugRelSpd = 0f; // Hack to stop left attackers from forbidding to pick random victim pos
      }
      else // Left
      {
        if (areSameStrength)
        {
          relativeVelocityAlongAttackRight = CalcRelativeLateralVelocity(attackerRigiBody, victimRigiBody);
          if (relativeVelocityAlongAttackRight > -1f)
          {
            return;
          }
        }
        attackVelocity = -attackerTransform.right * m_CollisionAttack.m_LateralImpulse;
        spinDir = -spinDir;
      }

      if (attackerInverseForward)
      {
        ApplyImpulseToOther(victimRigiBody, attackVelocity);
      }

      // Every case except the one ahead slows the victim by m_SlowDown while keeping its
      // direction. At speed 25 with the default 10, velocity is scaled by 15/25 = 0.6. At 10 or
      // less the victim is stopped by damping instead.
      if (victimStopped)
      {
        Vector3 v = victimRigiBody.velocity;
        float speed = v.magnitude;
        if (speed <= m_CollisionAttack.m_SlowDown)
        {
          victim.StopVehicle();
        }
        else
        {
          victimRigiBody.velocity = v * ((speed - m_CollisionAttack.m_SlowDown) / speed);
        }
      }

      // Spin victim
      if (victimSpin)
      {
        if (victimStopped)
        {
          victim.StopVehicle();
        }
        // The spin is started as a bonus effect on the victim's own effect manager, after any stop
        // request.
        victim.Kart.GetBonusMgr().GetBonusEffectMgr().ActivateBonusEffect(EBonusEffect.BONUSEFFECT_SPIN);
      }


      // Spin victim
      if (victimSalto)
      {
        if (victimStopped)
        {
          victim.StopVehicle();
        }
        victim.Kart.GetBonusMgr().GetBonusEffectMgr().ActivateBonusEffect(EBonusEffect.BONUSEFFECT_SPIN);
      }

      // Both karts get the same yaw damping whichever branch ran.
      attackerPhysics.EnableYawDamping(m_CollisionAttack.m_YawDamping, m_CollisionAttack.m_YawDampingDuration);
      victimPhysics.EnableYawDamping(m_CollisionAttack.m_YawDamping, m_CollisionAttack.m_YawDampingDuration);
        
      // Left at 0 for the ahead and behind cases, and for front or left hits between karts of
      // unequal strength.
      attackerPhysics.m_DebugRelSpd = relativeVelocityAlongAttackRight;

    }
  }

  /// <summary>
  /// Local detection path. On a remote copy, only hits against a locally owned kart go on, so walls
  /// and remote-versus-remote contacts are ignored there. Death-layer contacts stop after flagging
  /// the kill collider.
  /// </summary>
  private void OnCollisionEnter(UnityEngine.Collision collision)
  {
    if (collision.gameObject == null || !Kart.IsEnabled() || !isActiveAndEnabled) 
      return; // Case of an AI without player

    RcKinematicPhysic physics = (RcKinematicPhysic)Kart.GetVehiclePhysic();

    uint layer = (uint)collision.gameObject.layer;

    Driver driver = collision.gameObject.GetComponent<Driver>();

    if (IsRemote)
    {
      if(driver == null || driver.IsRemote) // collisions between players are handled by the driver that detects it
        return;
    }

    // DeathMaskValue is a layer bitmask. A contact on any of those layers is reported to the
    // physics and nothing else runs.
    if((( 1 << (int)collision.gameObject.layer) & physics.DeathMaskValue) != 0)
    {
      physics.SetTouchedKillCol((int)layer, collision.collider);
      return;
    }

    // True when OR-ing the contact's layer bit into m_roadMask changes nothing, meaning the layer
    // is already in the mask. Road contacts then continue to the vehicle and wall check below.
    if ( m_roadMask == ( m_roadMask | 1 << collision.gameObject.layer ) )
    {
      // Upward relative velocity is the landing strength. A contact with y 25 exceeds the default
      // 20.
      float impactStrength = collision.relativeVelocity.y;
      if (impactStrength > m_landingCollisionMinStrength)
      {
        VibrationManager.Play(global::VibrationManager.Vibration.LANDING);

        // Get the average contact point...
        Vector3 avgContactPoint = Vector3.zero;
        // Averages all contact points so the impact effect is placed at the centre of the touching
        // area.
        for (int i = 0; i < collision.contactCount; ++i)
        {
          avgContactPoint += collision.contacts[i].point;
        }
        avgContactPoint /= (float)collision.contactCount;

        Kart.FxMgr.PlayKartFxAtPos(eKartFx.Impact, avgContactPoint, true, false);

        if (Kart.CameraShaker != null)
          Kart.CameraShaker.Shake(CameraShaker.SHAKE_TYPE.LANDING, Vector3.up * impactStrength);
      }
    }

    // Only vehicle and wall contacts become collisions; a wall hit carries DriverId2 -1.
    if ( layer != m_vehicleLayer && layer != m_wallLayer ) 
      return;

    // A matching RPC-stored record for this exact ordered pair means the collision was already
    // applied through RPCCollisionEnter. The record is consumed by the lookup.
    if (driver != null && FindStoredNetworkCollision(Id, driver.Id, false)!= null)
    {
      return; // We already check for drivers collisions in remote, ignore! 
    }

    var colData = PoolManager.Acquire<CollisionData>();
    colData.ContactPoint = collision.GetContact(0).point;
    colData.DriverId1 = Id;
    colData.DriverId2 = driver != null ? driver.Id : -1;
    colData.RelativeVelocity = collision.relativeVelocity;
    colData.FixedTime = Time.fixedTime;

    // Sent only while connected, but the record is stored either way, so offline play uses the
    // same bookkeeping.
    if (GkNetMgr.Instance.IsConnected)
      GkNetMgr.Instance.RpcLessImportant(this, "RPCCollisionEnter", RpcTarget.Others, 2, colData.ContactPoint, colData.DriverId1, colData.DriverId2, colData.RelativeVelocity, colData.FixedTime);    
    StoreCollision(colData.DriverId1, colData.DriverId2, (float)GkNetMgr.Instance.GetNetworkTime(), colData.FixedTime, true);

    ProcessCollision(colData);
  }

  /// <summary>
  /// Shared by both detection paths. It prunes old records first, plays feedback for hits with
  /// relative speed over 2, then for kart-to-kart hits notifies listeners and decides the outcome
  /// from both karts' bonuses.
  /// </summary>
  private void ProcessCollision(CollisionData colData)
  {
    RemoveOldStoredCollisions();

    if (colData.RelativeVelocity.magnitude > 2f)
    {
      // Skip the effects if the same collision at the same frame has already been processed for the other driver
      if (FindStoredFixedTimeCollision(colData.DriverId1, colData.DriverId2, colData.FixedTime) == null)
      {
        Kart.FxMgr.PlayKartFxAtPos(eKartFx.Impact, colData.ContactPoint, false, false);
        Kart.KartSound.PlayCollisionSound(colData.DriverId2 >= 0, false);
      }
      VibrationManager.Play(global::VibrationManager.Vibration.COLLISION);
      Kart.CameraShaker?.Shake( CameraShaker.SHAKE_TYPE.COLLISION, colData.RelativeVelocity );
    }

    if (colData.DriverId2 >= 0) // First drop -1 (occurs on wall collision)
    {
      Driver driver = Singleton<GameManager>.Instance.GameMode.Drivers[colData.DriverId2];

      // A tiny non-zero added torque is put on both karts. OnCollisionStay keeps setting the same
      // value while they touch.
      Kart.GetVehiclePhysic().m_AddedMotorTorque = 0.000001f;
      driver.Kart.GetVehiclePhysic().m_AddedMotorTorque = 0.000001f;

      // called on both
      m_collisionsBetweenDriversRelay.Dispatch(driver);

      // Calculate driver 1 collision result
      bool driver1SpinCollision = false;
      bool driver1SaltoCollision = false;
      // Outcomes are checked in order, with perfume outranking attack boost. Both karts with
      // perfume gives same strength. Only the other kart with perfume, or only the other with a
      // boost, returns without applying anything from this side. Only this kart with perfume or a
      // boost spins the other. Neither gives same strength.
      bool driver1SameStrengthCollision = false;

      // First driver use ? bonus KO
      if (driver.Kart.HasPerfume())
      {
        if (Kart.HasPerfume()) // Neutral KO
          driver1SameStrengthCollision = true;
        else
          return; // Only driver1 KO => event processed by system on the driver that
      }
      else if (Kart.HasPerfume()) // Second use ? bonus KO
      {
        driver1SpinCollision = true;
      }
      else if (driver.Kart.HasAttackBoost()) // First driver use spin bonus ? 
      {
        if (Kart.HasAttackBoost()) // idem
          driver1SameStrengthCollision = true;
        else
          return; // Only driver1 spin => event processed by system on the driver that
      }
      else if (Kart.HasAttackBoost()) // Second use spin bonus ?
      {
        driver1SpinCollision = true;
      }
      else // Normal collision
      {
        driver1SameStrengthCollision = true;
      }

      // At most one of the spin and same-strength flags is true here.
      ApplyCollisionAttack(this, driver, colData.RelativeVelocity, driver1SpinCollision, driver1SaltoCollision, driver1SameStrengthCollision);
    }

    // Wall hits reach this release straight after the feedback step.
    Galnovo.PoolManager.Release(colData);
  }

  /// <summary>
  /// Runs only for local karts. Each physics step while touching, it repeats the death-layer check
  /// and keeps the tiny added torque on both karts.
  /// </summary>
  private void OnCollisionStay(UnityEngine.Collision collision)
  {
    if (collision.gameObject == null || !Kart.IsEnabled() || !isActiveAndEnabled || IsRemote) 
      return; // Case of an AI without player

    RcKinematicPhysic physics = (RcKinematicPhysic)Kart.GetVehiclePhysic();

    uint layer = (uint)collision.gameObject.layer;
    if ((( 1 << (int)layer) & physics.DeathMaskValue) != 0)
    {
      physics.SetTouchedKillCol((int)layer, collision.collider);
      return;
    }

    if (layer == m_vehicleLayer)
    {
      Kart.GetVehiclePhysic().m_AddedMotorTorque = 0.000001f;
      // Every object on the vehicle layer must carry a Driver, or this throws a
      // NullReferenceException.
      collision.gameObject.GetComponent<Driver>().Kart.GetVehiclePhysic().m_AddedMotorTorque = 0.000001f;
    }
  }


  /// <summary>
  /// Each field is assigned because StoredCollision.Reset clears nothing. The synced flag starts
  /// false so the record can match once.
  /// </summary>
  void StoreCollision(int driverId1, int driverId2, float networkTime, float fixedTime, bool wasDetectedLocally)
  {
    var storedCollision = PoolManager.Acquire<StoredCollision>();
    storedCollision.DriverId1 = driverId1;
    storedCollision.DriverId2 = driverId2;
    storedCollision.NetworkTime = networkTime;
    storedCollision.FixedTime = fixedTime;
    storedCollision.WasDetectedLocally = wasDetectedLocally;
    storedCollision.HasGottenLocalAndRemoteSync = false;
    s_storedCollisions.Add(storedCollision);
  }

  /// <summary>
  /// Decrementing i after RemoveAt stops the element shifted into slot i from being skipped. At
  /// network time 10.0, a record stamped 9.6 is dropped because 9.6 &lt; 9.7, while one stamped 9.8
  /// is kept.
  /// </summary>
  void RemoveOldStoredCollisions()
  {
    for (int i = 0; i < s_storedCollisions.Count; i++)
    {
      var storedCollision = s_storedCollisions[i];
      if (storedCollision.NetworkTime < GkNetMgr.Instance.GetNetworkTime() - MAX_COLLISIONS_STORAGE_TIME)
      {
        s_storedCollisions.RemoveAt(i--);
        PoolManager.Release(storedCollision);
      }
    }
  }
  #endregion

  /// <summary>
  /// Matches the same ordered pair and origin within the window in either time direction. The first
  /// match is marked synced so it never matches again, which means calling this also consumes the
  /// record.
  /// </summary>
  static StoredCollision FindStoredNetworkCollision(int driverId1, int driverId2, bool wasDetectedLocally)
  {
    for (int i = 0; i < s_storedCollisions.Count; i++)
    {
      var storedCollision = s_storedCollisions[i];
      if (storedCollision.DriverId1 == driverId1 && storedCollision.DriverId2 == driverId2
        && System.Math.Abs(storedCollision.NetworkTime - GkNetMgr.Instance.GetNetworkTime()) < MAX_COLLISIONS_STORAGE_TIME
        && storedCollision.WasDetectedLocally == wasDetectedLocally
        && !storedCollision.HasGottenLocalAndRemoteSync)
      {
        storedCollision.HasGottenLocalAndRemoteSync = true;
        return storedCollision;
      }
    }
    return null;
  }

  /// <summary>
  /// Searches for the mirrored pair at the identical fixed step. This is how the second kart of a
  /// locally detected pair learns the first already played the effects. The time window and synced
  /// flag are not checked.
  /// </summary>
  static StoredCollision FindStoredFixedTimeCollision(int driverId1, int driverId2, float fixedTime)
  {
    for (int i = 0; i < s_storedCollisions.Count; i++)
    {
      var storedCollision = s_storedCollisions[i];
      if (storedCollision.DriverId1 == driverId2 
        && storedCollision.DriverId2 == driverId1  // Looking for it on the opposite driver
        && storedCollision.FixedTime == fixedTime)
      {
        return storedCollision;
      }
    }
    return null;
  }
  #region Blinking Endurance

  /// <summary>
  /// Waits m_blinkingInvulnerabilityDuration of frame time, then keeps waiting while any other kart
  /// overlaps. Collision is therefore never re-enabled inside another kart, and only then do the
  /// blink and invulnerability end.
  /// </summary>
  private IEnumerator BlinkingInvulnerabilityTimer()
  {
    float elapsedTime = 0.0f;
    while(elapsedTime < m_blinkingInvulnerabilityDuration)
    {
      elapsedTime += Time.deltaTime;
      yield return null;
    }

    while (IsInCollision())
    {
      yield return null;
    }

    Kart.FxMgr.SetBlinkingFXActive(false);

    SetInvulnerabilityActive(false);

    m_blinkingInvulnerability = null;
  }

  #endregion

}
