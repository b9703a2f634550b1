/*
 * Arrow fired from a pool with an impulse that is mirrored by its spawn facing. It tilts along its
 * flight path each frame and is removed when it hits the player or the ground.
 */
using UnityEngine;

public class Enemy6SkeletonAttack : PoolObject
{
    [SerializeField] private EnemySkeleton data;

    private Vector3 forceArrow;
    [SerializeField] private float damage;
    public float scaleDamage;

    private Transform m_Transform;
    private Rigidbody m_Rigidbody;
    private float yAngle;

    private void Awake()
    {
        forceArrow = data.forceArrow;
        m_Rigidbody = GetComponent<Rigidbody>();
        m_Transform = transform;
    }

    private void OnEnable()
    {
        damage = data.damage * scaleDamage;

        var direction = m_Transform.right.normalized;
        // Zeroing velocity first stops a reused arrow from keeping its last speed when the impulse
        // is added.
        m_Rigidbody.velocity = Vector3.zero;
        if (direction.x > 0)
        {
            m_Rigidbody.AddForce(forceArrow, ForceMode.Impulse);
            yAngle = 0;
        }
        else
        {
            m_Rigidbody.AddForce(new Vector3(-forceArrow.x, forceArrow.y, 0), ForceMode.Impulse);
            yAngle = 180;
        }
    }

    private void Update()
    {
        if (m_Rigidbody.velocity.x != 0)
        {
            // Dividing by Deg2Rad turns radians into degrees, so velocity (5, 5) gives 45 and (5,
            // -5) gives -45. Using |x| together with yAngle 180 keeps the tilt correct for arrows
            // flying left.
            var rotation = (Mathf.Atan(m_Rigidbody.velocity.y / Mathf.Abs(m_Rigidbody.velocity.x)) / Mathf.Deg2Rad);
            m_Transform.localEulerAngles = new Vector3(0, yAngle, rotation);
        }
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Player")
        {
            var player = col.GetComponent<PlayerManager>();

            player.DamagedByAttack(damage);
            Destroy();
        }
        else if (col.gameObject.tag == "Ground")
        {
            Destroy();
        }
    }
}
