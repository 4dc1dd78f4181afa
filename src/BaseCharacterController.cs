using System;
using System.Collections.Generic;
using UnityEngine;
using SeldaDex.Basics;
using SeldaDex.Services;
using SeldaDex.Services.Broadcast;

/// <summary>
/// Base of the stage characters. It builds the character in order (PreloadCharacter in Awake,
/// OnMachineStart in Start, then OnLazyLoad), runs its state machine and CharacterUpdate every
/// frame, moves its body, and routes the damage it takes to the hooks the character overrides.
/// </summary>
public abstract class BaseCharacterController : BaseObject
{
    /// <summary>
    /// One state of the character's state machine, set up by chained calls.
    /// </summary>
    public class StateConfig
    {
        // Target state of each trigger this state grants
        private readonly Dictionary<Enum, Enum> grants = new Dictionary<Enum, Enum>();
        private Action entryAction;
        private Action updateAction;

        /// <summary>
        /// Lets the trigger move the machine from this state to the target state.
        /// </summary>
        public StateConfig Grant(Enum target, Enum trigger)
        {
            grants[trigger] = target;
            return this;
        }

        /// <summary>
        /// Sets the action run when the machine enters this state.
        /// </summary>
        public StateConfig OnEntry(Action action)
        {
            entryAction = action;
            return this;
        }

        /// <summary>
        /// Sets the action run every frame while this state is current.
        /// </summary>
        public StateConfig OnUpdate(Action action)
        {
            updateAction = action;
            return this;
        }

        internal bool TryGetTarget(Enum trigger, out Enum target)
        {
            return grants.TryGetValue(trigger, out target);
        }

        internal void Enter()
        {
            entryAction?.Invoke();
        }

        internal void Tick()
        {
            updateAction?.Invoke();
        }
    }

    // The states by their enum value, and the current one
    private readonly Dictionary<Enum, StateConfig> states = new Dictionary<Enum, StateConfig>();
    private Enum entryState;
    private StateConfig currentConfig;
    // The magic shield's look, made by GenerateMagicShield
    private GameObject magicShield;

    /// <summary>
    /// Layers the character's weapons hit.
    /// </summary>
    protected LayerMask weaponMask;

    /// <summary>
    /// Layers that stop the character's jumps.
    /// </summary>
    protected LayerMask blockMask;

    /// <summary>
    /// The character's body, on the character's object.
    /// </summary>
    protected Rigidbody2D characterRigid;

    /// <summary>
    /// The character's collider, on the character's object.
    /// </summary>
    protected CircleCollider2D characterCollider;

    /// <summary>
    /// Direction the body moves in each frame.
    /// </summary>
    protected Vector2 characterMoveDir;

    /// <summary>
    /// Speed of the body in units per second.
    /// </summary>
    protected float characterMoveSpeed;

    /// <summary>
    /// Factor on the speed (below 1 when slowed).
    /// </summary>
    protected float characterMoveSpeedRatio = 1f;

    /// <summary>
    /// Direction the character faces; it starts facing right.
    /// </summary>
    protected Vector2 characterFaceDir = Vector2.right;

    /// <summary>
    /// Asset of the magic shield's look; the character sets its path.
    /// </summary>
    protected ResourceURI magicShieldRes = new ResourceURI("", ResourceType.Asset_Bundle);

    /// <summary>
    /// Asset of the effect played when the character dies.
    /// </summary>
    protected ResourceURI deathEffectRes = new ResourceURI("DeathEffect", ResourceType.Asset_Bundle);

    /// <summary>
    /// The character's animator and its state exit hooks (on the character's object).
    /// </summary>
    protected AnimatorStateMachine animatorStateMachine;

    /// <summary>
    /// Animator state the character is in while dying ("Die").
    /// </summary>
    protected readonly int dieStateAnimator = Animator.StringToHash("Die");

    /// <summary>
    /// Animator flag for walking.
    /// </summary>
    protected readonly int hashWalkMarkAnimator = Animator.StringToHash("WalkMark");

    /// <summary>
    /// Animator flag for being dizzy (immobile or pushed).
    /// </summary>
    protected readonly int hashDizzyMarkAnimator = Animator.StringToHash("DizzyMark");

    /// <summary>
    /// Animator flag for being dead.
    /// </summary>
    protected readonly int hashDeadMarkAnimator = Animator.StringToHash("DeadMark");

    /// <summary>
    /// The character's physical status, on the child "PhysicStatus".
    /// </summary>
    protected PhysicStatus physicStatus;

    /// <summary>
    /// The character's element marks, on the child "ElementBuffer".
    /// </summary>
    protected ElementBuffer elementBuffer;

    /// <summary>
    /// Direction of the force last imposed on the character.
    /// </summary>
    protected Vector2 imposeForceDir;

    /// <summary>
    /// Strength of the force last imposed, the starting speed of the push.
    /// </summary>
    protected float imposeForceValue;

    /// <summary>
    /// Length of a push: the speed falls to 0 over half a second.
    /// </summary>
    protected CommonTimer manipulateTimer = new CommonTimer(0.5f, false);

    /// <summary>
    /// False once the character has died.
    /// </summary>
    public bool IsAlive { get; protected set; } = true;

    /// <summary>
    /// True from death until the death effect has started.
    /// </summary>
    protected bool isDying;

    /// <summary>
    /// The enum value of the current state, null before StartMachine.
    /// </summary>
    public Enum CurrentState { get; private set; }

    /// <summary>
    /// Finds the character's parts, then runs PreloadCharacter.
    /// </summary>
    protected override void OnAwake()
    {
        base.OnAwake();
        characterRigid = GetComponent<Rigidbody2D>();
        characterCollider = GetComponent<CircleCollider2D>();
        animatorStateMachine = GetComponent<AnimatorStateMachine>();
        physicStatus = FindComponent<PhysicStatus>("PhysicStatus");
        elementBuffer = FindComponent<ElementBuffer>("ElementBuffer");
        PreloadCharacter();
    }

    /// <summary>
    /// Runs OnMachineStart.
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();
        OnMachineStart();
    }

    /// <summary>
    /// Each frame: CharacterUpdate, the current state's update, then the body moves by
    /// direction × speed × ratio unless its physics is off.
    /// </summary>
    protected override void OnUpdate()
    {
        base.OnUpdate();
        CharacterUpdate();
        currentConfig?.Tick();

        if (characterRigid.simulated)
        {
            characterRigid.position += characterMoveDir * (characterMoveSpeed * characterMoveSpeedRatio * Time.deltaTime);
        }
    }

    /// <summary>
    /// Sets up the character's own parts; runs in Awake.
    /// </summary>
    protected abstract void PreloadCharacter();

    /// <summary>
    /// Builds the state machine and starts it; runs in Start.
    /// </summary>
    protected abstract void OnMachineStart();

    /// <summary>
    /// The character's logic, every frame before its state's update.
    /// </summary>
    protected abstract void CharacterUpdate();

    /// <summary>
    /// Creates the controllers that show the character's weapons.
    /// </summary>
    protected abstract void GenerateWeaponControls();

    /// <summary>
    /// Whether the character takes damage now.
    /// </summary>
    public abstract bool CanGetDamage();

    /// <summary>
    /// Hook for the physic status making the character immobile. Nothing applies a status yet,
    /// so nothing calls it.
    /// </summary>
    protected abstract void GetImmobile();

    /// <summary>
    /// Hook for a tick of the element buffer's damage over time (types 0 to 3). Nothing applies
    /// an element mark yet, so nothing calls it.
    /// </summary>
    protected abstract void UpdateDOTBuffer(int type, float dmg);

    /// <summary>
    /// Whether the character is immune to the element's magic damage.
    /// </summary>
    protected abstract bool CheckElementImmune(int element);

    /// <summary>
    /// Adds to (positive) or takes from (negative) the magic shield.
    /// </summary>
    protected abstract void ChangeMagicShield(float value);

    /// <summary>
    /// Adds to (positive) or takes from (negative) the physic shield.
    /// </summary>
    protected abstract void ChangePhysicShield(float value);

    /// <summary>
    /// Adds to (positive) or takes from (negative) the health.
    /// </summary>
    protected abstract void ChangeHealth(float value);

    /// <summary>
    /// Magic damage after the character's resistance.
    /// </summary>
    protected abstract float MagicDamageMultiplier(int element, float dmg);

    /// <summary>
    /// Applies magic damage of the element.
    /// </summary>
    protected abstract void ApplyMagicDamage(int element, float dmg, int source);

    /// <summary>
    /// Physic damage after the character's resistance.
    /// </summary>
    protected abstract float PhysicDamageMultiplier(float dmg);

    /// <summary>
    /// Applies physic damage.
    /// </summary>
    protected abstract void ApplyPhysicDamage(float dmg, int source);

    /// <summary>
    /// Kills the character at once, showing the info text.
    /// </summary>
    public abstract void InstantKill(GameObject src, string info);

    /// <summary>
    /// Pushes the character along the direction with the force.
    /// </summary>
    public abstract void ImposeForce(Vector2 dir, float force);

    /// <summary>
    /// Whether the physic shield holds.
    /// </summary>
    public abstract bool CheckPhysicShield();

    /// <summary>
    /// Whether the magic shield holds.
    /// </summary>
    public abstract bool CheckMagicShield();

    /// <summary>
    /// Deals a hit: its physic part, then its magic part of the element unless the character is
    /// immune to it. Nothing is dealt while CanGetDamage is false.
    /// </summary>
    public void TakeDamage(float physic, int element, float magic, int source)
    {
        if (!CanGetDamage())
        {
            return;
        }
        if (physic > 0)
        {
            ApplyPhysicDamage(physic, source);
        }
        if (magic > 0 && !CheckElementImmune(element))
        {
            ApplyMagicDamage(element, magic, source);
        }
    }

    /// <summary>
    /// Adds a state to the machine; chain Grant, OnEntry and OnUpdate on the result.
    /// </summary>
    protected StateConfig SetupState(Enum state)
    {
        StateConfig config = new StateConfig();
        states[state] = config;
        return config;
    }

    /// <summary>
    /// Sets the state the machine starts in.
    /// </summary>
    protected void SetupEntryState(Enum state)
    {
        entryState = state;
    }

    /// <summary>
    /// Enters the entry state.
    /// </summary>
    protected void StartMachine()
    {
        ChangeState(entryState);
    }

    /// <summary>
    /// Moves to the state the current state grants for the trigger; a trigger it does not grant
    /// is ignored.
    /// </summary>
    protected void FireTrigger(Enum trigger)
    {
        Enum target;
        if (currentConfig.TryGetTarget(trigger, out target))
        {
            ChangeState(target);
        }
    }

    /// <summary>
    /// Enters the state at once, whatever the current state grants; its entry action runs now.
    /// </summary>
    protected void ChangeState(Enum state)
    {
        CurrentState = state;
        currentConfig = states[state];
        currentConfig.Enter();
    }

    /// <summary>
    /// Creates the magic shield's look from magicShieldRes on the character.
    /// </summary>
    protected void GenerateMagicShield()
    {
        magicShield = GameSystem.CreateObject(magicShieldRes);
        magicShield.transform.SetParent(transform);
        magicShield.transform.localPosition = Vector3.zero;
        UpdateMagicShield();
    }

    /// <summary>
    /// Shows the magic shield's look only while the shield holds.
    /// </summary>
    protected void UpdateMagicShield()
    {
        magicShield.SetActive(CheckMagicShield());
    }

    /// <summary>
    /// Asset of the controller that shows the weapon type, "WeaponController_N".
    /// </summary>
    protected ResourceURI GetWeaponControllerURI(int weaponType)
    {
        return new ResourceURI(string.Format("WeaponController_{0}", weaponType), ResourceType.Asset_Bundle);
    }

    /// <summary>
    /// Shows a common text over the character.
    /// </summary>
    protected void DispatchCommonInfo(string text)
    {
        broadcastService.BroadcastInformation(CreateInfoText("ShowCommonText", text));
    }

    /// <summary>
    /// Shows the damage over the character, in the element's color.
    /// </summary>
    protected void DispatchDamageInfo(int element, float dmg)
    {
        BroadcastInformation msg = CreateInfoText("ShowDamageText", dmg.ToString("0"));
        msg.PutIntegerExtra("DamageType", element);
        broadcastService.BroadcastInformation(msg);
    }

    // A StageInfoTextShow message for this character's text launcher
    private BroadcastInformation CreateInfoText(string content, string text)
    {
        BroadcastInformation msg = BroadcastInformation.CreateInformation("StageInfoTextShow", content);
        msg.PutIntegerExtra("EnemyObjectID", gameObject.GetInstanceID());
        msg.PutStringExtra("StageInfoText", text);
        return msg;
    }
}
