/*
 * Runs a self-destructing enemy that arrives in Throwing state, bounces once on landing, then
 * walks straight at the player and blows up when close. Ground contacts drive the first steps:
 * Throwing becomes Jumping with an upward impulse, and the next landing turns it toward the player
 * and starts Move. In Move, Update steps the rigidbody toward the player and switches to Death
 * with the Explosive animation once inside attackRange. Death plays sound and particles, hides the
 * mesh, counts the kill and returns the object after one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MaokaiCController : PoolObject
{
    public EnemySkeleton data;
    float moveSpeed;
    float attackRange, forceJump;
    /// <summary>
    /// Set to Death as soon as the explosion animation starts, so the manager ignores hits from
    /// then on.
    /// </summary>
    public EnemyState enemyState;

    [SerializeField] ParticleSystem explosion;

    Rigidbody m_Rigidbody;
    Transform m_Transform;
    Animator m_Animator;
    MeshRenderer m_Mesh;
    AudioSource m_AudioSource;
    PlayerController player;

    Renderer m_Mat;
    int fillPhase;
    [SerializeField] Color fillPhaseColor;
    Color orgColor;
    MaterialPropertyBlock block;

    private void Awake()
    {
        CacheComponent();
    }

    private void OnEnable()
    {
        Init();
        SetDirection();
    }

    void Update()
    {
        // Throwing and Jumping are left to physics; only Move is driven here.
        if(enemyState == EnemyState.Move) 
        {
            Moving();
            CheckAttackPlayer();
        } 
    }

    private void SetStateMoving()
    {
        enemyState = EnemyState.Move;
        PlayAnimation("Move");
    }

    private void Moving()
    {
        // MoveTowards never overshoots, moving at most moveSpeed times deltaTime each frame in x
        // and y; the Vector2 result goes back with a z of zero.
        Vector2 newPos = Vector2.MoveTowards(m_Rigidbody.position, player.position, moveSpeed * Time.deltaTime);
        m_Rigidbody.MovePosition(newPos);
    }

    void SetDirection()
    {
        Vector3 disToPlayer = GetDistanceToPlayer();
        float dirX = disToPlayer.normalized.x;        
        // Facing is set only on enable and on the landing that starts Move, not during the chase.
        if (dirX > 0) m_Transform.eulerAngles = new Vector3(0, 180, 0);
        else if (dirX < 0) m_Transform.eulerAngles = new Vector3(0, 0, 0);
    }

    void CheckAttackPlayer()
    {
        if (GetDistanceToPlayer().magnitude <= attackRange)
        {
            // Coming within range does not call Death directly; it only starts the Explosive
            // animation.
            SetStateExplosion();
        }
    }

    public void ChangeColor()
    {
        PoolManager.instance.ReuseHitSlash(m_Transform.position);
        StartCoroutine(ChangeColorIE());
    }

    public void SetStateExplosion()
    {
        enemyState = EnemyState.Death;
        PlayAnimation("Explosive");
    }

    public override void Death()
    {
        SoundManager.instance.EnemyPlayExplosion(m_AudioSource);
        explosion.Play();
        // The mesh is hidden at once while the particles play; unlike the skeleton, no coin or
        // soul reward is reported here.
        m_Mesh.enabled = false;
        if (GamePlayManager.instance.gameState == GDEnum.GameState.Playing)
            GamePlayManager.instance.IncToTalKillWave(GetComponent<Entity>().isBorn, false, gameObject);
        StartCoroutine(DestroyExplosion());
    }    

    void PlayAnimation(string name)
    {
        m_Animator.Play(name, 0, 0);
    }

    Vector3 GetDistanceToPlayer() 
    {
        return m_Transform.position - player.position;
    }

    void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag == "Ground")
        {
            // The first landing after the throw gives one vertical bounce of forceJump.
            if (enemyState == EnemyState.Throwing)
            {
                enemyState = EnemyState.Jumping;
                m_Rigidbody.AddForce(new Vector2(0, forceJump), ForceMode.Impulse);
            }
            else if (enemyState == EnemyState.Jumping) 
            {
                 // The second landing turns the enemy toward the player and begins the chase.
                 SetDirection();
                SetStateMoving();
            }
        }
    }

    private void Init()
    {
        player = PlayerController.instance;
        moveSpeed = data.moveSpeed * GetComponent<Entity>().scaleSpeed;
        attackRange = data.attackRange;
        forceJump = data.forceJump;
        // Every reuse restarts the throw, bounce and chase sequence and shows the mesh again after
        // Death hid it.
        enemyState = EnemyState.Throwing;
        m_Mesh.enabled = true;
        m_Mat = GetComponent<Renderer>();
        block = new MaterialPropertyBlock();
        orgColor = fillPhaseColor;
        fillPhase = Shader.PropertyToID("_Black");
        // Each spawn starts with one flash that fades out.
        StartCoroutine(ChangeColorIE());
    }

    void CacheComponent()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        m_Animator = GetComponent<Animator>();
        m_Mesh = GetComponent<MeshRenderer>();
        m_AudioSource = GetComponent<AudioSource>();
        m_Transform = transform;
    }

    public IEnumerator ChangeColorIE()
    {
        block.SetColor(fillPhase, fillPhaseColor);
        m_Mat.SetPropertyBlock(block);
        while (true)
        {
            fillPhaseColor = new Color(Mathf.MoveTowards(fillPhaseColor.r, 0f, 0.06f),
                                            Mathf.MoveTowards(fillPhaseColor.g, 0f, 0.06f),
                                            Mathf.MoveTowards(fillPhaseColor.b, 0f, 0.06f));

            block.SetColor(fillPhase, fillPhaseColor);
            m_Mat.SetPropertyBlock(block);
            yield return new WaitForSeconds(0.02f);
            // Same fade as the skeleton, 0.06 per 0.02 s step, after which the original colour is
            // restored.
            if (fillPhaseColor.r == 0 && fillPhaseColor.g == 0 && fillPhaseColor.b == 0)
            {
                fillPhaseColor = orgColor;
                break;
            }
        }
    }

    IEnumerator DestroyExplosion() 
    {
        // The one-second wait lets the explosion particles play before the object is returned.
        yield return new WaitForSeconds(1f);
        Destroy();
    }
}
