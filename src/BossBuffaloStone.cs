/*
 * A pooled stone the horned boss throws. It rises to throwPos while spinning, then flies at a
 * point 0.6 above the player, stops when it lands and can then be broken with three sword hits.
 * Stones hit the player only in flight. The static playerPos lets the stones of one rage throw
 * share a single aim point.
 */
using UnityEngine;

public class BossBuffaloStone : PoolObject
{
    public StoneState stoneState;
    [SerializeField] BossBuffalo data;
    [SerializeField] float speedRotate;
    [SerializeField] float speedMoveUp, speedMoveThrow;
    [SerializeField] AudioSource m_AudioSource;

    public Vector3 throwPos;
    public int curStone;

    Transform m_Transform;
    float speedMove;

    float dmgStone, health = 3f;
    float distance2Stone;
    Vector3 targetPos;
    public float scaleDamge;

    /// <summary>
    /// Shared by all stones: stones -1 and 2 capture it, and stones 0 and 1 reuse the value
    /// captured by stone -1.
    /// </summary>
    static Vector3 playerPos;

    void Awake()
    {
        m_Transform = transform;
        m_AudioSource = GetComponent<AudioSource>();
    }


    void OnEnable()
    {
        // 2 marks a single throw; the rage throw overwrites it with -1, 0 or 1 after enabling.
        curStone = 2;
        health = 3f;
        // scaleDamge must already be set by the boss before the stone is enabled, since damage is
        // fixed here.
        dmgStone = data.dmgStone * scaleDamge;

        speedMove = speedMoveUp;
        targetPos = throwPos;
        distance2Stone = data.distance2Stone;
        stoneState = StoneState.Up;
    }

    void Update()
    {
        if (stoneState.In(StoneState.Up, StoneState.Throw))
        {
            Rotate();
        }
    }

    void FixedUpdate()
    {
        if (stoneState.In(StoneState.Up, StoneState.Throw))
        {
            // Movement runs in FixedUpdate, where Time.deltaTime gives the fixed step.
            Move();
        }
    }

    void Rotate()
    {
        m_Transform.Rotate(0f, 0f, speedRotate * Time.deltaTime);
    }

    void Move()
    {
        m_Transform.position = Vector3.MoveTowards(m_Transform.position, targetPos, speedMove * Time.deltaTime);

        // Only height is compared, so a phase ends when the stone reaches the target's y, even if
        // its x is still short.
        if (m_Transform.position.y == targetPos.y)
        {
            if (stoneState == StoneState.Up)
            {
                stoneState = StoneState.Throw;
                speedMove = speedMoveThrow;
                if (curStone == -1 || curStone == 2)
                {
                    playerPos = PlayerController.instance.position;
                }
                if (curStone == 2)
                {
                    targetPos = new Vector3(playerPos.x, playerPos.y + 0.6f, 0f);
                }
                else
                {
                    // Rage stones spread around the aim point: with the player at x=4 and a gap of
                    // 2, stones -1, 0 and 1 land at x=2, 4 and 6.
                    targetPos = new Vector3(playerPos.x + curStone * distance2Stone, playerPos.y + 0.6f, 0f);
                }
            }
            else
            {
                // Grounded stops both movement and spinning, and from then on the stone only
                // reacts to sword hits.
                stoneState = StoneState.Grounded;
                SoundManager.instance.BufStoneGrounded(m_AudioSource);
                StartCoroutine(CameraShake.instance.Shake(0.1f));
            }


        }
    }


    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Player" && stoneState == StoneState.Throw)
        {
            PlayerManager player = col.GetComponent<PlayerManager>();
            player.DamagedBySkillBoss(dmgStone);
            StartCoroutine(CameraShake.instance.Shake(0.1f));
            Destroy();
        }

        if (col.gameObject.tag == "Sword" && stoneState == StoneState.Grounded)
        {
            // Health resets to 3 on each enable, so three sword hits return the stone to the pool.
            health--;
            if (health <= 0)
            {
                Destroy();
            }

        }
    }

}
