/*
 * Runs a ranged archer that keeps its distance. In Idle or Move it faces the player, backs off
 * inside distanceMoveBack and checks for attacks. In MoveBack it holds its velocity until
 * CheckAttackWhenMoveBack returns it to Idle. StartAttack spawns a pooled arrow tilted 20 degrees,
 * turned to this foe's facing and carrying its spawn-time scaleDamage.
 */
using UnityEngine;
public class Enemy6SkeletonController : EnemySkeletonController
{
    [SerializeField] GameObject arrowPrefab;
    [SerializeField] Transform arrowPos;
    [SerializeField] private AudioSource m_AudioSource;

    private float distanceMoveBack;
    private float distanceStopMoveBack;
    private int curAttack;
    private float scaleDamage;

    protected override void UpdateEnemy()
    {
        direction = GetDistanceToPlayer().normalized.x;
        switch (enemyState)
        {
            case EnemyState.Idle:
                if (!isNearPlayer)
                {
                    SetStateMoving();
                }

                break;
            case EnemyState.Move:
                Moving();
                break;
            case EnemyState.MoveBack:
                MoveBack();
                CheckAttackWhenMoveBack();
                break;
        }

        // Unlike Enemy5SkeletonController, facing is set before CheckMoveBack, which sets its own
        // facing when it switches to MoveBack.
        if (enemyState.In(EnemyState.Move, EnemyState.Idle))
        {
            SetDirection();
        }

        if (enemyState.In(EnemyState.Move, EnemyState.Idle))
        {
            CheckMoveBack();
            CheckAttackPlayer();
        }
    }


    private void CheckMoveBack()
    {
        // Negative direction gives zero rotation and Left, positive gives 180 and Right. Direction
        // 0 switches the state but keeps the previous moveState.
        if (GetDistanceToPlayer().magnitude <= distanceMoveBack)
        {
            enemyState = EnemyState.MoveBack;

            if (direction < 0)
            {
                m_Transform.eulerAngles = Vector3.zero;
                moveState = MoveState.Left;
            }
            else if (direction > 0)
            {
                m_Transform.eulerAngles = new Vector3(0, 180, 0);
                moveState = MoveState.Right;
            }

            PlayAnimation("Move");
        }
    }

    private void MoveBack()
    {
        switch (moveState)
        {
            case MoveState.Right:
                // Velocity is set to the fixed value every frame while backing off, replacing
                // whatever speed physics left on the body.
                m_Rigidbody.velocity = velocityRight;
                break;
            case MoveState.Left:
                m_Rigidbody.velocity = velocityLeft;
                break;
        }
    }

    private void CheckAttackWhenMoveBack()
    {
        var distance = GetDistanceToPlayer().magnitude;
        // Returns to Idle once far enough away: always past distanceStopMoveBack, or past
        // distanceMoveBack if the player's moveState differs from this foe's.
        if ((player.moveState != moveState && distance >= distanceMoveBack) || distance >= distanceStopMoveBack)
        {
            SetStateIdle();
        }
    }

    protected override void SetStateAttack()
    {

        enemyState = EnemyState.Attack;
        PlayAnimation("Attack");
    }

    public void StartAttack()
    {
        var dir = m_Transform.right.normalized;

        // The arrow reads its own right vector in OnEnable. With rotation (0, 0, 20), right.x is
        // positive and the arrow takes forceArrow as stored; with y at 180 it is negative and the
        // x force is mirrored.
        if (dir.x < 0)
        {
            var temp = PoolManager.instance.ReuseNotActive(arrowPrefab, arrowPos.position,
                Quaternion.Euler(new Vector3(0, 0, 20)));
            temp.GetComponent<Enemy6SkeletonAttack>().scaleDamage = scaleDamage;
            temp.SetActive(true);
        }
        else
        {
            var temp = PoolManager.instance.ReuseNotActive(arrowPrefab, arrowPos.position,
                Quaternion.Euler(new Vector3(0, 180, 20)));
            temp.GetComponent<Enemy6SkeletonAttack>().scaleDamage = scaleDamage;
            temp.SetActive(true);
        }
    }

    private void AudioArrow()
    {
        SoundManager.instance.EnemyPlayArrow(m_AudioSource);
    }

    protected override void Init()
    {
        base.Init();

        distanceMoveBack = data.distanceMoveBack;
        distanceStopMoveBack = data.distanceStopMoveBack;
        scaleDamage = GetComponent<Entity>().scaleDamage;
    }
}
