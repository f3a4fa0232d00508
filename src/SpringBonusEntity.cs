/*
 * A dropped trap bonus. Launch places it behind the launcher and ignores collisions for one
 * second. A road trigger snaps it onto the surface and freezes its physics. A vulnerable kart that
 * hits it gets a backward spring jump, and any counted hit destroys the trap over the network. If
 * the owning player leaves, the master client takes ownership.
 */
using UnityEngine;
using Photon.Pun;


public class SpringBonusEntity : BonusEffectEntity {
    [SerializeField]
    private LayerMask m_roadLayer = 0;

    private const float TIME_WITHOUT_COLLISION = 1.0f;

    private float m_timerNoCollision;

    private Rigidbody m_rigidbody;

    private bool m_ignoreCollision;

    private bool m_hasHitRoad;

    [SerializeField]
    AudioSource m_soundDropped = null;

    public override void Launch(int launcherDriverId, bool behind, Vector3 direction, Vector3 deltaPos) {
        m_behind = behind;

        // Only the owner's rigidbody is left to physics; other clients keep it kinematic.
        m_rigidbody.isKinematic = !GkNetMgr.Instance.IsGameObjectMine(this.gameObject);
        
        m_rigidbody.velocity = Vector3.zero;

        m_hasHitRoad = false;

        // Paired with the unregister in DoDestroy.
        GkNetMgr.Instance.RegisterRoomPlayersListener(OnNetworkPlayersChange, true);
        
        base.Launch(launcherDriverId, behind, direction,deltaPos);

        SetActive(true);
        
        // The offset is in the launcher's frame: one unit up and 1.5 units behind it.
        m_transform.position = Launcher.transform.position + Launcher.transform.rotation * new Vector3(0, 1, -1.5f);

        // Together with the timer reset below, this starts a fresh one-second window with no
        // collisions, which Update closes.
        SetIgnoreCollision(true);
        
        m_timerNoCollision = 0;

        if (m_soundDropped) {
            m_soundDropped.Play();
        }
    }

    public override bool OnRpc(byte rpcId, object[] p) {
        // Returns true when this class handles the RPC, otherwise defers to the base.
        if (rpcId == GkNetRpc.GetRpcId("DoSetIgnoreCollision")) {
            DoSetIgnoreCollision((bool)p[0]);
        } else {
            return base.OnRpc(rpcId, p);
        }

        return true;
    }

    protected override void Awake() {
        base.Awake();

        m_rigidbody = GetComponent<Rigidbody>();
    }


    private void OnNetworkPlayersChange(int driverId, bool entered) {
        if (!entered && driverId == GkNetMgr.Instance.GetOwnerDriverId(this.gameObject)) {
            // If the trap hasn't landed and this client is now the owner, physics is re-enabled so
            // it keeps falling.
            GkNetMgr.Instance.TransferOwnership(this.gameObject, GkNetMgr.Instance.MasterClientRoomId);
            if (!m_hasHitRoad && GkNetMgr.Instance.IsGameObjectMine(this.gameObject)) {
                m_rigidbody.isKinematic = false;
            }
        }
    }

    private void SetIgnoreCollision(bool ignore) {
        // Applies the flag locally only, not through an RPC.
        DoSetIgnoreCollision(ignore);
    }

    [PunRPC]
    private void DoSetIgnoreCollision(bool ignore) {
        m_ignoreCollision = ignore;
    }

    protected virtual void Update() {
        // The timer stops once past the limit, so collisions are re-enabled once per launch, after
        // about 63 frames at 60 fps.
        if (m_timerNoCollision <= TIME_WITHOUT_COLLISION) {
            m_timerNoCollision += Time.deltaTime;

            if (m_timerNoCollision > TIME_WITHOUT_COLLISION) {
                SetIgnoreCollision(false);
            }
        }
    }

    protected override void DoDestroy() {
        GkNetMgr.Instance.RegisterRoomPlayersListener(OnNetworkPlayersChange, false);
        PlayImpactParticles(GKResourcesManager.GKResources.SPRING_USED, transform.position);
        SetActive(false);

        base.DoDestroy();
    }

    protected override void OnTriggerEnter(Collider other) {
        DoOnTriggerEnter(other.gameObject, other.gameObject.layer, transform.position);
    }

    protected override void DoOnTriggerEnter(GameObject other, int otherlayer, Vector3 bonusPosition) {
        base.DoOnTriggerEnter(other, otherlayer, bonusPosition);

        RaycastHit hit;
        // Requires the other object's layer to be in m_roadLayer and road within 5 units below.
        if ((1 << otherlayer & (int)m_roadLayer) != 0 
            && Physics.Raycast(new Ray(m_transform.position, Vector3.down), out hit, 5, m_roadLayer)) {

            m_transform.position = new Vector3(hit.point.x, hit.point.y, hit.point.z);

            Quaternion rot = new Quaternion();
            // Turns the current up axis onto the hit normal while keeping the heading.
            rot = Quaternion.FromToRotation(m_transform.rotation * Vector3.up, hit.normal);
            m_transform.rotation = rot * m_transform.rotation;
            m_rigidbody.isKinematic = true;
            // Stops an ownership change from turning physics back on.
            m_hasHitRoad = true;
        }
    }

    protected override void OnGoodLayerCollision(GameObject other) {
        if (!m_ignoreCollision) {
            Kart kart = other.GetComponentInChildren<Kart>();
            // The spring effect is skipped for karts under the attracted effect or with an
            // invulnerable driver.
            if (kart && !((ParfumeBonusEffect)kart.GetBonusMgr().GetBonusEffectMgr().GetBonusEffect(EBonusEffect.BONUSEFFECT_ATTRACTED)).Activated && !kart.Driver.IsInvulnerable) {
                kart.IsSpringTrap = true;
                ((JumpBonusEffect)kart.GetBonusMgr().GetBonusEffectMgr().GetBonusEffect(BonusEffect)).BackwardJump = true;
                base.OnGoodLayerCollision(other);
            }
            // The trap is destroyed even when the jump is skipped.
            NetDestroy(true);
        }
    }
}
