/*
 * Moves the player from UIPlayerMovement's joystick inside the bounds CameraFollow sets, and runs the
 * buttons of UIPlayerController: a five-strike attack combo, a dash that dodges every hit, and three
 * skills, each held back by its cool-down until UIPlayerController calls the matching Can* method.
 * The attack and skill clips raise AttackHit or SkillHit, which hit every enemy in reach through
 * IEnemyDamagedByAttack or IEnemyDamagedBySkill, and OutAction, which frees the player again.
 */
using System.Collections;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public static PlayerController instance;

    [SerializeField] Player data;

    /// <summary>
    /// Strike of the combo being played, 1 to 5; some enemies react harder to the later strikes.
    /// </summary>
    public int curAttack;
    public MoveState moveState = MoveState.Right;
    public bool isDashing;

    bool isAction;
    bool isDeath;
    bool canDash = true;
    bool[] canSkill = { true, true, true, true };
    int curSkill;
    int combo;
    float timeLastAttack = -100f;
    float timeLastHit;
    float timeBindEnd;
    float clampLeft = -1000f, clampRight = 1000f;
    string curAnimation;

    Rigidbody m_Rigidbody;
    Transform m_Transform;
    Animator m_Animator;

    public Vector3 position
    {
        get { return m_Transform.position; }
    }

    void Awake()
    {
        instance = this;
        m_Rigidbody = GetComponent<Rigidbody>();
        m_Animator = GetComponent<Animator>();
        m_Transform = transform;
    }

    void Update()
    {
        if (combo > 0 && Time.time - timeLastHit > 2f)
        {
            combo = 0;
            UIGamePlayManager.instance.ShowComboAttackText(false);
        }
        if (isDeath || isAction || isDashing) return;

        // A silk binding holds the player still until it wears off.
        float h = Time.time < timeBindEnd ? 0f : UIPlayerMovement.instance.Horizontal();
        m_Rigidbody.velocity = new Vector3(h * data.moveSpeed, m_Rigidbody.velocity.y, 0f);
        if (h != 0)
        {
            moveState = h > 0 ? MoveState.Right : MoveState.Left;
            SetDirection();
        }
        PlayAnimation(h != 0 ? "Move" : "Idle");
    }

    void LateUpdate()
    {
        Vector3 pos = m_Transform.position;
        if (pos.x < clampLeft || pos.x > clampRight)
        {
            m_Transform.position = new Vector3(Mathf.Clamp(pos.x, clampLeft, clampRight), pos.y, pos.z);
        }
    }

    public void SetClampMove()
    {
        clampLeft = CameraFollow.instance.xLeft;
        clampRight = CameraFollow.instance.xRight;
    }

    void SetDirection()
    {
        m_Transform.eulerAngles = moveState == MoveState.Right ? Vector3.zero : new Vector3(0, 180, 0);
    }

    bool CanAct()
    {
        return !isDeath && !isAction && !isDashing && GamePlayManager.instance.gameState == GDEnum.GameState.Playing;
    }

    //ATTACK
    public void ButtonAttack()
    {
        if (!CanAct()) return;
        // A press within timeCombo of the last strike plays the next one; after the fifth, or later,
        // the combo starts again.
        curAttack = Time.time - timeLastAttack <= data.timeCombo ? curAttack % 5 + 1 : 1;
        StartAction("Attack" + curAttack);
    }

    // AnimEvent
    void AttackHit()
    {
        HitEnemies(data.attackRange, false, false);
    }

    // AnimEvent
    void OutAction()
    {
        isAction = false;
        timeLastAttack = Time.time;
        PlayAnimation("Idle");
    }

    void StartAction(string animation)
    {
        isAction = true;
        m_Rigidbody.velocity = new Vector3(0f, m_Rigidbody.velocity.y, 0f);
        PlayAnimation(animation);
    }

    //SKILL
    public void ButtonSkill1()
    {
        UseSkill(1);
    }

    public void ButtonSkill2()
    {
        UseSkill(2);
    }

    public void ButtonSkill3()
    {
        UseSkill(3);
    }

    public void CanSkill1()
    {
        canSkill[1] = true;
    }

    public void CanSkill2()
    {
        canSkill[2] = true;
    }

    public void CanSkill3()
    {
        canSkill[3] = true;
    }

    void UseSkill(int index)
    {
        if (!canSkill[index] || !CanAct()) return;
        canSkill[index] = false;
        if (index == 1) UIPlayerController.instance.CoolDownSkill1();
        else if (index == 2) UIPlayerController.instance.CoolDownSkill2();
        else UIPlayerController.instance.CoolDownSkill3();
        curSkill = index;
        StartAction("Skill" + index);
    }

    // AnimEvent
    void SkillHit()
    {
        HitEnemies(data.skillRange, true, curSkill == 2);
    }

    void HitEnemies(float range, bool isSkill, bool isSkill2)
    {
        float side = moveState == MoveState.Right ? 1f : -1f;
        Vector3 center = m_Transform.position + new Vector3(side * range / 2f, 1f, 0f);
        int hits = 0;
        foreach (Collider col in Physics.OverlapBox(center, new Vector3(range / 2f, 1f, 1f)))
        {
            if (col.tag != "Enemy") continue;
            PlayerDamage damage = PlayerManager.instance.GetDamage(isSkill ? data.skillDamage : 1f);
            if (isSkill) col.GetComponent<IEnemyDamagedBySkill>().DamagedBySkill(damage, isSkill2);
            else col.GetComponent<IEnemyDamagedByAttack>().DamagedByAttack(damage);
            hits++;
        }
        if (hits > 0)
        {
            combo += hits;
            timeLastHit = Time.time;
            UIGamePlayManager.instance.UpdateComboAttack(combo);
            UIGamePlayManager.instance.ShowComboAttackText(true);
        }
    }

    //DASH
    public void ButtonDash()
    {
        if (!canDash || !CanAct()) return;
        canDash = false;
        UIPlayerController.instance.CoolDownDash();
        StartCoroutine(Dashing());
    }

    IEnumerator Dashing()
    {
        isDashing = true;
        PlayAnimation("Dash");
        m_Rigidbody.velocity = new Vector3(moveState == MoveState.Right ? data.dashSpeed : -data.dashSpeed, 0f, 0f);
        yield return new WaitForSeconds(data.timeDash);
        m_Rigidbody.velocity = Vector3.zero;
        isDashing = false;
        PlayAnimation("Idle");
    }

    public void CanDash()
    {
        canDash = true;
    }

    public void Bind(float time)
    {
        timeBindEnd = Time.time + time;
    }

    public void Death()
    {
        isDeath = true;
        m_Rigidbody.velocity = Vector3.zero;
        PlayAnimation("Death");
        GamePlayManager.instance.FailedGame();
    }

    void PlayAnimation(string name)
    {
        if (name == curAnimation && (name == "Idle" || name == "Move")) return;
        curAnimation = name;
        m_Animator.Play(name, 0, 0);
    }
}
