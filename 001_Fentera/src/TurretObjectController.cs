/*
 * Turns a turret's yaw and pitch nodes toward the player's aim point each frame, but only while
 * the turret is alive and the game is in level play. Angles are measured from the model's
 * ranged_proxy node, and each node turns by at most m_rotateSpeed degrees per second.
 */
using UnityEngine;

public class TurretObjectController : ObjectController
{
    [SerializeField] private string m_yawAttachNode = null;
    [SerializeField] private string m_pitchAttachNode = null;
    
    [SerializeField] private float m_rotateSpeed = 90.0f;

    protected Destroyable Destroyable
    {
        // Looks the component up on every access, including on every Update.
        get { return GetComponent<Destroyable>(); }
    }

    protected override void Awake()
    {
        base.Awake();

        m_targetable = GetComponent<Targetable>();
    }
    
    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
        // The base Update still runs for dead turrets and outside level play; only the aiming is
        // skipped.
        if (Destroyable.IsDead) return;
        if (!(Game.Instance.ActiveGameState is GameState_Level_Play)) return;

        if (PlayerController.Instance != null)
        {
            Transform player = PlayerController.Instance.GetComponent<Targetable>().AimTransform;
            
            Transform proxy = Model.FindAttachNode("ranged_proxy");
            Vector3 diff    = (player.position-proxy.position);  
            Vector3 dir     = diff.normalized;
            Vector3 proj    = dir;

            proj.y = 0.0f;
            proj.Normalize();
            
            // QuickAngle gives an unsigned angle on the flat plane; the sign comes from the right
            // vector and is negative for targets on the left.
            float yawAngle = MathUtils.QuickAngle(transform.forward, proj);
            if (Vector3.Dot(transform.right, proj) < 0.0f)
                yawAngle = -yawAngle;

            // Negated arcsine of the vertical component: a target 30 degrees above gives dir.y =
            // 0.5 and a pitch of -30.
            float pitchAngle = -Mathf.Asin(dir.y)*Mathf.Rad2Deg;

            if (!string.IsNullOrEmpty(m_yawAttachNode))
            {
                Transform yawNode = Model.FindAttachNode(m_yawAttachNode);

                Vector3 angles = yawNode.localEulerAngles;
                // Yaw is applied on the node's local z axis, and MoveTowardsAngle caps each step;
                // 90 degrees per second at 60 frames per second gives 1.5 degrees per frame.
                angles.z = Mathf.MoveTowardsAngle(angles.z, yawAngle, m_rotateSpeed * Time.deltaTime);
                yawNode.localEulerAngles = angles;
            }

            if (!string.IsNullOrEmpty(m_pitchAttachNode))
            {
                Transform pitchNode = Model.FindAttachNode(m_pitchAttachNode);

                Vector3 angles = pitchNode.localEulerAngles;
                angles.x = Mathf.MoveTowardsAngle(angles.x, pitchAngle, m_rotateSpeed * Time.deltaTime);
                pitchNode.localEulerAngles = angles;
            }
        }
    }
}
