/*
 * Drives a creature that wanders, fights or flees the player, takes damage and dies, keeping its
 * movement, health and animator flags in step. Init resets health and wiring and starts the
 * cr_CheckRange loop. SetState then switches between Idle, Walk, Agressive and Panic, and
 * cr_StateTimer keeps Idle and Walk alternating. FixedUpdate moves the body each physics step
 * according to the current state. TakeDamage provokes the creature or, at zero hp, runs cr_Die to
 * animate the corpse and raise OnDeath and OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class NPCBehaviour : Food
{
    // General settigns
    [Header("General")]
    public bool coward;

    /// <summary>
    /// While true, cr_Die waits after its animation and does not raise OnDestroy; it is polled
    /// every frame, so clearing it later releases the corpse.
    /// </summary>
    public bool DotReturnPullWhileNotEated;
    public bool eatable_corpse;
    public bool agressive;
    public int reward = 10;

    // Idle Settings
    [Header("Idle")]

    [Range(0, 1)]
    public float mobility;
    public float rotation_speed;
    public float walk_speed;
    public float min_state_time;
    public float max_state_time;

    // Battle settings
    [Header("Battle")]
    public float dash_speed;
    public float attack_cd;
    public float attack_range;
    /// <summary>
    /// Distance from head to player beyond which cr_CheckRange sends an Agressive or Panic creature
    /// back to Idle.
    /// </summary>
    public float calm_down_distance;
    /// <summary>
    /// dead_timer is the number of seconds cr_Die spends floating and rolling the corpse;
    /// rotateOnDeath is the final roll angle in degrees around z.
    /// </summary>
    public float dead_timer = 10;
    public float rotateOnDeath = -90;
    public int damage = 10;
    public int max_hp = 10;
    /// <summary>
    /// Compared with a squared distance in FixedUpdate, so the default 300 starts battle within
    /// about 17.3 units.
    /// </summary>
    public float distanceAgressive = 300;

    // Links
    [Header("Links")]
    public Animator anim;
    public AnimationEventRef anim_ref;
    public HealthIndicator indicator;
    public Transform head;
    public SphereCollider InteractableTrigger;

    // Audio
    [Header("Sounds")]
    public string attack_snd;

    public string hit_snd;
    public string die_snd;


    /// <summary>
    /// True from an attack until cr_AttackCD ends, which keeps cr_CheckRange from attacking on
    /// every 0.6 s tick.
    /// </summary>
    private bool isAttaked;

    public event Action<NPCBehaviour> OnDeath;

    private PlayerController player;

    private Transform _trans;
    public Transform trans
    {
        get
        {
            if (_trans == null)
                _trans = GetComponent<Transform>();
            return _trans;
        }
    }

    private float hp;

    private Transform target;

    public States state;
    public enum States { Idle, Walk, Agressive, Panic }

    private float speed;
    private Quaternion target_rotation;
    private Vector3 direction;

    private Rigidbody _rb;
    public Rigidbody rb
    {
        get
        {
            if (_rb == null)
                _rb = gameObject.GetComponent<Rigidbody>();
            return _rb;
        }
    }
    /// <summary>
    /// Copied from the player in Init; FixedUpdate keeps living creatures below it and cr_Die
    /// floats corpses up toward it.
    /// </summary>
    private float water_level;
    private float sqrMagnitudeToPlayer;
    public bool isQuest;

    private void Start()
    {
        Init();
    }

    /// <summary>
    /// Can be called again to reuse the creature: it restores full hp and stops every coroutine
    /// before starting a single cr_CheckRange loop, so loops and timers are not duplicated.
    /// </summary>
    public virtual void Init()
    {
        trans.rotation = Quaternion.identity;

        hp = max_hp;

        player = PlayerController.Instance;


        water_level = PlayerController.Instance.water_level;

        // Hands Attack to the animation event relay, so attacks can also come from animation
        // events as well as from cr_CheckRange.
        if (anim_ref != null)
            anim_ref.Init(new Action[] { Attack });


        if (indicator != null)
        {
            indicator.Init();
            indicator.value = 1;
            indicator.Show();
        }

        StopAllCoroutines();

        StartCoroutine("cr_CheckRange");

        SetState(States.Idle);
        Idle = true;
        enable_to_eat = false;
        isAttaked = false;
        BotController.Instance.LisenerNPC(this);
    }

    /// <summary>
    /// The random unit vector loses its vertical part, and only the resulting yaw is kept in
    /// target_rotation.
    /// </summary>
    private void SetRandomDirection()
    {
        direction = UnityEngine.Random.onUnitSphere;
        direction.y = 0;
        target_rotation = Quaternion.LookRotation(direction);
        target_rotation = Quaternion.Euler(0, target_rotation.eulerAngles.y, 0);
    }

    /// <summary>
    /// speed is 0 in Idle, so an idle creature only turns toward target_rotation.
    /// </summary>
    private void SimpleMove()
    {
        transform.rotation = Quaternion.Slerp(transform.rotation, target_rotation, Time.fixedDeltaTime * rotation_speed);

        float step = speed * Time.fixedDeltaTime;
        trans.Translate(0, 0, step);
    }

    private void BattleMove()
    {
        // Stands still while the animator's AttackRange bool says the player is within reach.
        float step = AttackRange ? 0 : dash_speed * Time.fixedDeltaTime;

        // Faces the target only when the player's nose tip is farther from the head than the
        // body's origin is; the next line strips pitch and roll so the body stays level.
        if (Vector3.Distance(head.position, PlayerController.Instance.playerNoseTip.position) > Vector3.Distance(head.position, trans.position))
            trans.LookAt(target);

        trans.rotation = Quaternion.Euler(0, trans.eulerAngles.y, 0);

        trans.Translate(0, 0, step);
    }


    private void FixedUpdate()
    {
        if (Dead)
        {
            if (trans.position.y > 100)
                trans.position = new Vector3(trans.position.x, 100, trans.position.z);
            return;
        }

		// Unless the first task key is "Boat", a living creature that rises above water_level is
		// put back half a unit below it.
		if(trans.position.y > water_level && task_keys[0] != "Boat")
            trans.position = new Vector3(trans.position.x, water_level - 0.5f , trans.position.z);
        anim.SetFloat("Rnd", UnityEngine.Random.value);

        // Gravity acts only above the water surface.
        rb.useGravity = AboveWater;

        if (state == States.Agressive)
            BattleMove();
        else
            SimpleMove();

        if(agressive)
        {
            if((transform.position - player.position).sqrMagnitude < distanceAgressive)
            {
                ToBattleState();
            }
        }
    }

    private bool AboveWater { get { return trans.position.y > MainConroller.Instance.water.position.y; } }
    /// <summary>
    /// Any collision with something other than the player turns the wander heading 180 degrees
    /// around y, and SimpleMove then slerps the body toward it.
    /// </summary>
    private void OnCollisionEnter(Collision col)
    {
        if (col.collider != null && col.collider.tag != "Player")
            target_rotation.eulerAngles = new Vector3(target_rotation.eulerAngles.x, target_rotation.eulerAngles.y - 180, target_rotation.eulerAngles.z);
    }

    /// <summary>
    /// SetState restarts this timer for Idle or Walk, so the two alternate until a battle state
    /// stops it. With mobility 0.3, a roll below 0.3 (30 percent) leads to Walk.
    /// </summary>
    private IEnumerator cr_StateTimer()
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(min_state_time, max_state_time));

        SetState((UnityEngine.Random.value < mobility) ? States.Walk : States.Idle);
    }

    /// <summary>
    /// Ignored once dead. The string-based StartCoroutine and StopCoroutine calls match on the name
    /// cr_StateTimer.
    /// </summary>
    private void SetState(States val)
    {
        if (Dead)
            return;

        state = val;

        switch (val)
        {
            case States.Agressive:
                Agrro = true;
                speed = dash_speed;
                target = PlayerController.Instance.playerNoseTip;
                StopCoroutine("cr_StateTimer");
                break;
            case States.Idle:
                Idle = true;
                Agrro = false;
                speed = 0;
                StartCoroutine("cr_StateTimer");
                break;
            case States.Walk:
                Walk = true;
                Agrro = false;
                speed = walk_speed;
                SetRandomDirection();
                StartCoroutine("cr_StateTimer");
                break;
            // Shares the Agrro flag with Agressive, so cr_CheckRange can end the flight at
            // calm_down_distance; only Agressive attacks.
            case States.Panic:
                Agrro = true;
                speed = dash_speed;
                SetRandomDirection();
                StopCoroutine("cr_StateTimer");
                break;
            default: break;
        }
    }

    /// <summary>
    /// Does nothing if the creature is already fighting or fleeing; otherwise a coward panics and
    /// the rest attack.
    /// </summary>
    public void ToBattleState()
    {

        if (state == States.Panic || state == States.Agressive)
            return;

        SetState((coward) ? States.Panic : States.Agressive);
    }

    public void ToSimpleState()
    {
        if (state == States.Idle || state == States.Walk)
            return;
        SetState(States.Idle);
    }

    /// <summary>
    /// hp is clamped between 0 and its current value. With hp 10, damage 4 leaves 6 and the
    /// indicator shows 6 / 10 = 0.6. Damage 15 leaves 0 and starts cr_Die, and negative damage
    /// cannot raise hp.
    /// </summary>
    public void TakeDamage(float damage)
    {

        if (Dead)
            return;

        hp = Mathf.Clamp(hp - damage, 0, hp);

        if (hp <= 0)
            isQuest = false;

        // Every hit takes a popup from the pool, the killing one included, and offsets it 4 up and
        // 5 back in the head's local space.
        var popup = MonoPull.Instance.Pop("Popup").GetComponent<InGamePopup>();
        popup.Show(head.position, Color.red, "-" + damage.ToString(), 0f);
        popup.transform.Translate(0, 4, -5, head);

        // StopAllCoroutines also ends cr_CheckRange and any timers, so a corpse runs only cr_Die.
        if (Dead)
        {
            StopAllCoroutines();
            StartCoroutine("cr_Die");
        }
        else
        {
            if (hit_snd != string.Empty)
                Sounder.Instance.Play(hit_snd);
            indicator.value = hp / max_hp;
            ToBattleState();
        }
    }

    public void Attack()
    {
        Debug.Log($"Attak {name}{gameObject.GetInstanceID()}");
        player.TakeDamege(damage, this);
        if (attack_snd != string.Empty)
            Sounder.Instance.Play(attack_snd);
    }

    public event Action<NPCBehaviour> OnDestroy;

    /// <summary>
    /// If the current task is a Save task, the corpse stays where it died and OnDestroy is never
    /// raised.
    /// </summary>
    private IEnumerator cr_Die()
    {
        if (eatable_corpse)
            enable_to_eat = true;
        if (OnDeath != null)
        {
            OnDeath(this);
        }

        anim.Play("Death");
        indicator.value = 0;
        indicator.Hide();

        if (MainConroller.Instance.task_controller.current_task.action_req == TaskAction.Save) yield break;

        trans.eulerAngles = new Vector3(trans.eulerAngles.x, trans.eulerAngles.y, 0);

        // The corpse rises at 1 unit per second while more than 1 below water_level, and rolls to
        // rotateOnDeath over the first 3 seconds. After 1.5 s with -90, the roll is 0.5 × -90 =
        // -45 degrees.
        float rotation_time = 3;
        float cur_rotation_time = 0;

        float death_time = 0;
        while (death_time < dead_timer)
        {
            yield return null;

            death_time += Time.deltaTime;

            if (trans.position.y < water_level - 1)
                trans.Translate(0, 1 * Time.deltaTime, 0);

            if (cur_rotation_time < rotation_time)
            {
                cur_rotation_time += Time.deltaTime;
                trans.eulerAngles = new Vector3(trans.eulerAngles.x, trans.eulerAngles.y, (cur_rotation_time / rotation_time) * rotateOnDeath);
            }
        }

        while (DotReturnPullWhileNotEated) yield return null;

        rb.isKinematic = true;

        if (OnDestroy != null)
            OnDestroy(this);
    }

    /// <summary>
    /// Reading this stops the animator whenever hp is zero, so every check on a dead creature also
    /// halts its animation.
    /// </summary>
    public bool Dead
    {
        get
        {
            if (hp <= 0) anim.Stop();

            return hp <= 0;
        }
    }

    public float DistanceToPlayer { get { return (Vector3.Distance(head.position, PlayerController.Instance.position)); } }

    /// <summary>
    /// Runs only while Agrro is set. In Agressive it updates the AttackRange bool that BattleMove
    /// reads and attacks at most once per attack_cd. In either battle state, a player beyond
    /// calm_down_distance returns the creature to Idle.
    /// </summary>
    private IEnumerator cr_CheckRange()
    {
        var wfs = new WaitForSeconds(0.6f);

        while (true)
        {
            if (Agrro)
            {
                var dist = DistanceToPlayer;
                if (state == States.Agressive)
                {
                    Debug.Log(dist + name);
                    AttackRange = dist < attack_range;
                    if (AttackRange && !isAttaked)
                    {
                        isAttaked = true;
                        Attack();
                        StartCoroutine(cr_AttackCD());
                    }
                }

                if (dist > calm_down_distance)
                {
                    SetState(States.Idle);
                }
            }
            yield return wfs;
        }
    }

    private IEnumerator cr_AttackCD()
    {
        yield return new WaitForSeconds(attack_cd);
        isAttaked = false;
        ActivateAttackTrigger();
    }
    #region Animator variables

    /// <summary>
    /// Walk and Idle share one animator bool, so setting either one changes the other.
    /// </summary>
    public bool Walk
    {
        get { return !anim.GetBool("Idle"); }
        set { anim.SetBool("Idle", !value); }
    }

    public bool Idle
    {
        get { return anim.GetBool("Idle"); }
        set { anim.SetBool("Idle", value); }
    }

    public bool Agrro
    {
        get { return anim.GetBool("Agrro"); }
        set { anim.SetBool("Agrro", value); }
    }

    bool AttackRange
    {
        get { return anim.GetBool("AttackRange"); }
        set { anim.SetBool("AttackRange", value); }
    }

    void ActivateAttackTrigger()
    {
        anim.SetTrigger("AttackEnable");
    }

    #endregion

    /// <summary>
    /// Reports Eatable once cr_Die has made the corpse edible, otherwise Animal.
    /// </summary>
    public override InterractableType interractale_type { get { return (enable_to_eat) ? InterractableType.Eatable : InterractableType.Animal; } }
}
