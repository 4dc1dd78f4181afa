/*
 * Exercises the player character on a stage assembled by hand. Each test first calls BuildStage,
 * which resets the engine loop and starts the game services. It then creates an axis and a button
 * tracker for every input channel, registers effect and weapon prefabs in the asset table and
 * builds a started player. Tests set tracker values and advance EngineLoop by single frames or by
 * seconds. They check the player's state and position, the shared player data in
 * DynamicDataService, and the broadcasts collected in heard. xunit creates a new class instance
 * per test, so the axes, buttons and heard collections start empty in each test.
 */
using System.Collections.Generic;
using SeldaDex.InputManagement;
using SeldaDex.Services.Broadcast;
using SeldaDex.StreamAssetsManagement;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The player character: PlayerController on its stage object, driven through the
/// input channels, with its prefabs registered in the asset table.
/// </summary>
public class PlayerTests
{
    /// <summary>
    /// BuildStage gives every name here both an AxisInput and a ButtonInput, and the tests drive
    /// the player by writing to those trackers' value fields.
    /// </summary>
    private static readonly string[] Channels =
    {
        "LeftHorizontal", "LeftVertical", "RightTouchHorizontal", "RightVertical",
        "Dodge", "RightSwitch", "Interact", "RightTouchAttack", "LeftTouchAttack", "UIExit"
    };

    /// <summary>
    /// Keyed by channel name and filled by BuildStage; Aim writes the two right-stick entries.
    /// </summary>
    private readonly Dictionary<string, SimpleInput.AxisInput> axes = new Dictionary<string, SimpleInput.AxisInput>();
    private readonly Dictionary<string, SimpleInput.ButtonInput> buttons = new Dictionary<string, SimpleInput.ButtonInput>();
    /// <summary>
    /// Each entry is the broadcast content, StageInfoText, DamageType and EnemyObjectID joined by
    /// colons. A swap with no extras reads SwapToRight::0:0, and a damage text of 30 with type 0
    /// reads ShowDamageText:30:0: followed by the player's instance ID.
    /// </summary>
    private readonly List<string> heard = new List<string>();

    /// <summary>A stage enemy (enemies are not in the files) that adds up the damage it takes.</summary>
    private class Enemy : BaseCharacterController
    {
        /// <summary>
        /// Every multiplier returns the damage unchanged and both shield checks return false, so
        /// physic and magic total exactly the amounts passed to ApplyPhysicDamage and
        /// ApplyMagicDamage.
        /// </summary>
        public float physic;
        public float magic;
        protected override void PreloadCharacter() { }
        protected override void OnMachineStart() { }
        protected override void CharacterUpdate() { }
        protected override void GenerateWeaponControls() { }
        public override bool CanGetDamage() => true;
        protected override void GetImmobile() { }
        protected override void UpdateDOTBuffer(int type, float dmg) { }
        protected override bool CheckElementImmune(int element) => false;
        protected override void ChangeMagicShield(float value) { }
        protected override void ChangePhysicShield(float value) { }
        protected override void ChangeHealth(float value) { }
        protected override float MagicDamageMultiplier(int element, float dmg) => dmg;
        protected override void ApplyMagicDamage(int element, float dmg, int source) => magic += dmg;
        protected override float PhysicDamageMultiplier(float dmg) => dmg;
        protected override void ApplyPhysicDamage(float dmg, int source) => physic += dmg;
        public override void InstantKill(GameObject src, string info) { }
        public override void ImposeForce(Vector2 dir, float force) { }
        public override bool CheckPhysicShield() => false;
        public override bool CheckMagicShield() => false;
    }

    /// <summary>
    /// Shortcut to the player's shared data: read for shield, health and mana percentages and
    /// counts, and written for upgrades, damage and mana use.
    /// </summary>
    private static DynamicDataService Data => GameSystem.Instance.dynamicData;

    // The game started as the start-up scene does, input channels, the player's prefabs, and a
    // started player with the given weapons
    private PlayerController BuildStage(int leftWeapon = 0, int rightWeapon = 5)
    {
        EngineLoop.Reset();
        GameSystem.Instance.Initialize();
        BetterStreamingAssets.Initialize();
        // BetterStreamingAssets must be initialized before it can read anything, so that call
        // comes ahead of these two loads.
        GameSystem.Instance.assetService.LoadAssetMappingInfoSync("AssetMap");
        GameSystem.Instance.assetService.LoadBundleLocal(Application.streamingAssetsPath + "/basebundle.ab");
        // Each tracker starts tracking at once, so a value a test sets is read by the player on
        // the next step.
        foreach (string channel in Channels)
        {
            (axes[channel] = new SimpleInput.AxisInput(channel)).StartTracking();
            (buttons[channel] = new SimpleInput.ButtonInput(channel)).StartTracking();
        }
        // Only WeaponSwap and StageInfoTextShow broadcasts are recorded, and the lambda flattens
        // each one into the string form described at heard.
        BroadcastService.Instance.RegisterReceiver(new BroadcastFilter("WeaponSwap", "StageInfoTextShow"),
            msg => heard.Add(string.Join(":", msg.BroadcastContent, msg.GetStringExtra("StageInfoText"),
                msg.GetIntegerExtra("DamageType"), msg.GetIntegerExtra("EnemyObjectID"))));
        // Each effect template is kept inactive and given a half-second ParticleController, and it
        // is registered under its bare name, so the live copies appear as DodgeFlash(Clone) or
        // DeathEffect(Clone).
        foreach (string effect in new[] { "DodgeFlash", "DeathEffect", "MagicShield_0" })
        {
            GameObject prefab = Inactive(effect);
            prefab.AddComponent<ParticleController>().duration = 0.5f;
            AssetTable.Put(effect, prefab);
        }
        // One weapon prefab per hand, registered as WeaponController_ plus the type number. The
        // defaults, left 0 and right 5, are the melee weapon and the gun in the attack test, and
        // MagicCastsOnRelease passes 10 and 11.
        foreach (int type in new[] { leftWeapon, rightWeapon })
        {
            GameObject prefab = Inactive("Weapon" + type);
            // The FX child sits at local position (1, 2), and its 0.2-second ParticleController is
            // linked to WeaponAnimController through weaponFX.
            GameObject fx = Child("FX", prefab.transform);
            fx.transform.localPosition = new Vector3(1f, 2f, 0f);
            prefab.AddComponent<WeaponAnimController>().weaponFX = fx.AddComponent<ParticleController>();
            fx.GetComponent<ParticleController>().duration = 0.2f;
            AssetTable.Put("WeaponController_" + type, prefab);
        }
        // The weapon types are written to the data before the player exists, because BuildPlayer
        // starts the player in the next call.
        Data.SetupPlayerLeftWeapon(leftWeapon);
        Data.SetupPlayerRightWeapon(rightWeapon);
        return BuildPlayer("Player");
    }

    /// <summary>
    /// An object made inactive takes components without their Awake or OnEnable running until it is
    /// switched on.
    /// </summary>
    private static GameObject Inactive(string name)
    {
        GameObject obj = new GameObject(name);
        obj.SetActive(false);
        return obj;
    }

    /// <summary>
    /// The tests find these children again by name through Transform.Find, so the names given here
    /// must match those lookups.
    /// </summary>
    private static GameObject Child(string name, Transform parent)
    {
        GameObject obj = new GameObject(name);
        obj.transform.SetParent(parent);
        return obj;
    }

    // A character object as a stage prefab holds it: body, collider, animator, status children
    private static T BuildCharacter<T>(string name, string layer, Vector2 position) where T : BaseCharacterController
    {
        // The root stays inactive while its parts are added, and T is added last, so every other
        // component exists once a caller activates it.
        GameObject root = Inactive(name);
        root.layer = LayerMask.NameToLayer(layer);
        root.transform.position = position;
        root.AddComponent<Rigidbody2D>();
        root.AddComponent<CircleCollider2D>();
        Child("PhysicStatus", root.transform).AddComponent<PhysicStatus>();
        Child("ElementBuffer", root.transform).AddComponent<ElementBuffer>();
        GameObject avatar = Child("Avatar", root.transform);
        avatar.AddComponent<SpriteRenderer>();
        // The Animator lives on the Avatar child, while the AnimatorStateMachine on the root holds
        // it; the death test reads this same Animator.
        root.AddComponent<AnimatorStateMachine>().animator = avatar.AddComponent<Animator>();
        return root.AddComponent<T>();
    }

    private static PlayerController BuildPlayer(string name)
    {
        PlayerController player = BuildCharacter<PlayerController>(name, "Player", Vector2.zero);
        // Set before activation; the aim test reads this object's SpriteRenderer flipX and the
        // dodge test reads its color.
        player.characterAvatar = player.transform.Find("Avatar").gameObject;
        // Each hand becomes a LeftWeapon or RightWeapon child with an Area child carrying a
        // SpriteRenderer, whose size and active state the magic test checks.
        foreach (string hand in new[] { "LeftWeapon", "RightWeapon" })
        {
            Child("Area", Child(hand, player.transform).transform).AddComponent<SpriteRenderer>();
        }
        player.gameObject.SetActive(true);
        // Start, then the lazy load
        EngineLoop.Step();
        EngineLoop.Step();
        return player;
    }

    /// <summary>
    /// A bare collider with no body on a named layer. It serves as the dodge obstacle, the
    /// interactables, the soul box and the pickup, and its radius sets how near the player must
    /// come to touch it.
    /// </summary>
    private static GameObject Blocker(string layer, Vector2 position, float radius)
    {
        GameObject obj = new GameObject("Blocker") { layer = LayerMask.NameToLayer(layer) };
        obj.transform.position = position;
        obj.AddComponent<CircleCollider2D>().radius = radius;
        return obj;
    }

    /// <summary>
    /// Pressing and releasing are separate calls, each running one frame; the dodge and magic tests
    /// act on the release.
    /// </summary>
    private void Press(string channel, bool held)
    {
        buttons[channel].value = held;
        EngineLoop.Step();
    }

    /// <summary>
    /// Both right-stick axes change in the same frame, so the aim is read as one direction: (-1, 0)
    /// faces left and (0, 1) points up.
    /// </summary>
    private void Aim(float x, float y)
    {
        axes["RightTouchHorizontal"].value = x;
        axes["RightVertical"].value = y;
        EngineLoop.Step();
    }

    [Fact]
    public void LeftAxisMovesAndRightAxisTurnsAndAims()
    {
        PlayerController player = BuildStage();
        // At full stick the player walks 5 units per second, so one second of frames leaves x
        // between 4.9 and 5.1.
        axes["LeftHorizontal"].value = 1f;
        EngineLoop.Step();
        Assert.Equal(PlayerController.PlayerState.Move, player.CurrentState);
        EngineLoop.Run(1f);
        Assert.InRange(player.transform.position.x, 4.9f, 5.1f);
        axes["LeftHorizontal"].value = 0f;
        EngineLoop.Step();
        // This is the position in the frame the stick returns to 0; half a second later x must be
        // the same, so the player does not slide.
        float stop = player.transform.position.x;
        EngineLoop.Run(0.5f);
        Assert.Equal(PlayerController.PlayerState.Idle, player.CurrentState);
        Assert.Equal(stop, player.transform.position.x);

        Transform left = player.transform.Find("LeftWeapon");
        Transform right = player.transform.Find("RightWeapon");
        // Aiming left flips the avatar sprite and mirrors both hands to a localScale.x of -1.
        Aim(-1f, 0f);
        Assert.True(player.characterAvatar.GetComponent<SpriteRenderer>().flipX);
        Assert.Equal(-1f, left.localScale.x);
        Assert.Equal(-1f, right.localScale.x);
        // Aiming up unflips the sprite, restores the scale to 1 and turns both hands so their
        // right vector points along +y.
        Aim(0f, 1f);
        Assert.False(player.characterAvatar.GetComponent<SpriteRenderer>().flipX);
        Assert.Equal(1f, right.localScale.x);
        Assert.InRange(left.right.y, 0.99f, 1.01f);
        Assert.InRange(right.right.y, 0.99f, 1.01f);
    }

    [Fact]
    public void DodgeHidesJumpsToTheBlockerOrMapEdgeAndFadesBack()
    {
        PlayerController player = BuildStage();
        SpriteRenderer avatar = player.characterAvatar.GetComponent<SpriteRenderer>();
        // A dodge covers the last move speed: walk a step first
        axes["LeftHorizontal"].value = 1f;
        EngineLoop.Run(0.1f);
        axes["LeftHorizontal"].value = 0f;
        EngineLoop.Step();
        float x = player.transform.position.x;
        // The blocker is centred 5 ahead with radius 1; the player's CircleCollider2D keeps
        // Unity's default radius of 0.5.
        Blocker("StageStructure", new Vector2(x + 5f, 0f), 1f);
        Press("Dodge", true);
        Assert.Equal(PlayerController.PlayerState.Dodge, player.CurrentState);
        // While dodging, the avatar is fully transparent and a DodgeFlash clone is live.
        Assert.Equal(Color.clear, avatar.color);
        Assert.NotNull(GameObject.Find("DodgeFlash(Clone)"));
        player.TakeDamage(50f, 0, 0f, 0);
        Assert.Equal(1f, Data.GetPhysicShieldPercentage());
        // Dodge grants no GetManipulate: the push is ignored
        player.ImposeForce(Vector2.right, 10f);
        Assert.Equal(PlayerController.PlayerState.Dodge, player.CurrentState);

        // Facing right by the move speed (5), stopped touching the blocker 5 ahead (radius 1)
        Press("Dodge", false);
        // 5 − 1 − 0.5 = 3.5: the blocker's distance less its radius less the player's radius.
        Assert.Equal(x + 3.5f, player.transform.position.x, 3);
        // After 0.2 seconds the dodge is over and the avatar's color is back to white.
        EngineLoop.Run(0.2f);
        Assert.Equal(PlayerController.PlayerState.Idle, player.CurrentState);
        Assert.Equal(Color.white, avatar.color);
        // Still cooling down: no dodge
        Press("Dodge", true);
        Assert.Equal(PlayerController.PlayerState.Idle, player.CurrentState);
        Press("Dodge", false);

        // Along the stick, up to the map's top edge less the radius; the cooldown has passed
        GameSystem.Instance.mapService.mapBounds = new Rect(-10f, -2f, 20f, 4f);
        EngineLoop.Run(1.5f);
        axes["LeftVertical"].value = 1f;
        // A short walk upward sets the last move direction that the dodge then follows.
        EngineLoop.Run(0.05f);
        Press("Dodge", true);
        Press("Dodge", false);
        Assert.Equal(1.5f, player.transform.position.y, 3);
    }

    [Fact]
    public void SwapMeleeAndGunAttackWithMana()
    {
        PlayerController player = BuildStage();
        // Placed 1.5 to the right of the player, which starts at the origin.
        Enemy near = BuildCharacter<Enemy>("Near", "Enemy", new Vector2(1.5f, 0f));
        near.gameObject.SetActive(true);
        EngineLoop.Step();
        // One damage level adds 2 to each hit, one hit health level heals 1 per hit
        Data.UpgradeDamage();
        Data.UpgradeHitHealth();
        // Health is lowered first so that the heal on each hit has room to show.
        Data.PlayerDamageHealth(10f);

        // Melee: mana is spent at the swing, the hit lands when the effect reaches 0.05
        Press("RightTouchAttack", true);
        // Mana falls to 0.95 on the press itself, before any damage is dealt.
        Assert.Equal(0.95f, Data.GetPlayerManaPercentage(), 2);
        Assert.Equal(0f, near.physic);
        EngineLoop.Run(0.1f);
        // 12 is one melee hit with the damage upgrade; the heal from that hit brings health to
        // 0.91.
        Assert.Equal(12f, near.physic);
        Assert.Equal(0.91f, Data.GetPlayerHealthPercentage(), 3);
        Press("RightTouchAttack", false);
        EngineLoop.Step();

        // The switch hides the left weapon, shows the right one and broadcasts SwapToRight with an
        // empty text and zero extras.
        Press("RightSwitch", true);
        Assert.False(player.transform.Find("LeftWeapon").gameObject.activeSelf);
        Assert.True(player.transform.Find("RightWeapon").gameObject.activeSelf);
        Assert.Contains("SwapToRight::0:0", heard);
        Press("RightSwitch", false);

        // The gun fires from its gun point at once, and again when ready while held
        near.transform.position = new Vector3(1.5f, 2f, 0f);
        Press("RightTouchAttack", true);
        // The first shot lands on the press, 12 + 8 = 20, and one more shot within 0.35 seconds
        // gives 28.
        Assert.Equal(20f, near.physic);
        EngineLoop.Run(0.35f);
        Assert.Equal(28f, near.physic);
        Press("RightTouchAttack", false);
        EngineLoop.Step();

        // Too little mana: nothing fires
        Data.PlayerConsumeMana(200f);
        Press("RightTouchAttack", true);
        EngineLoop.Run(0.2f);
        Assert.Equal(28f, near.physic);
    }

    [Fact]
    public void MagicCastsOnRelease()
    {
        // Weapons 10 and 11 are registered instead of the defaults; the left hand's Area shows
        // while the attack is held.
        PlayerController player = BuildStage(10, 11);
        // Enemy at (2, 2) is √8 ≈ 2.83 from the player; Outside at (4, 0) is 4 away.
        Enemy enemy = BuildCharacter<Enemy>("Enemy", "Enemy", new Vector2(2f, 2f));
        Enemy outside = BuildCharacter<Enemy>("Outside", "Enemy", new Vector2(4f, 0f));
        enemy.gameObject.SetActive(true);
        outside.gameObject.SetActive(true);
        // One magic enhance level adds 4 to each magic hit
        Data.UpgradeMagicEnhance();
        Transform area = player.transform.Find("LeftWeapon/Area");
        Press("RightTouchAttack", true);
        Assert.True(area.gameObject.activeSelf);
        // The area is drawn 6 by 6, so a reach of 3 takes in the first enemy but not the second.
        Assert.Equal(new Vector2(6f, 6f), area.GetComponent<SpriteRenderer>().size);
        Assert.Equal(0f, enemy.magic);
        // Release casts the spell: the area hides, the enemy inside takes 24 magic damage with the
        // enhance, and mana falls to 0.85.
        Press("RightTouchAttack", false);
        Assert.False(area.gameObject.activeSelf);
        Assert.Equal(24f, enemy.magic);
        Assert.Equal(0f, outside.magic);
        Assert.Equal(0.85f, Data.GetPlayerManaPercentage(), 2);
    }

    [Fact]
    public void TheWalkingPlayerUsesWhatItTouchesAndCollectsPickupsNearBy()
    {
        PlayerController player = BuildStage();
        // Two levers and a soul box ahead, each with a trigger collider; a pickup 9 ahead
        GameObject lever = Blocker("Default", new Vector2(3f, 0f), 0.5f);
        GameObject farther = Blocker("Default", new Vector2(2.5f, 0.8f), 0.5f);
        GameObject user = null;
        lever.AddComponent<Interactable>().OnInteract += who => user = who;
        farther.AddComponent<Interactable>().OnInteract += who => user = farther;
        // The soul box shares the first lever's position and holds 3 magic essence.
        SoulBox box = Blocker("Default", new Vector2(3f, 0f), 0.5f).AddComponent<SoulBox>();
        box.magicEssence = 3;
        foreach (GameObject obj in new[] { lever, farther, box.gameObject })
        {
            obj.GetComponent<CircleCollider2D>().isTrigger = true;
        }
        // The pickup sits on the StageObject layer, tagged PickupMaterial and worth 10 common
        // material.
        StagePickup pickup = Blocker("StageObject", new Vector2(9f, 0f), 0.1f).AddComponent<StagePickup>();
        pickup.tag = "PickupMaterial";
        pickup.commonMaterial = 10;

        // Touching all at x 2.5: one press uses the nearest lever and breaks the box
        axes["LeftHorizontal"].value = 1f;
        // Half a second at 5 units per second puts the player at x 2.5: 0.5 from the lever and the
        // box and 0.8 from the other lever, all within the 0.5 + 0.5 touching distance.
        EngineLoop.Run(0.5f);
        axes["LeftHorizontal"].value = 0f;
        Press("Interact", true);
        Press("Interact", false);
        // user holds the player, so the lever at 0.5 was used rather than the one at 0.8; the box
        // is gone and its 3 essence counted.
        Assert.Equal(player.gameObject, user);
        Assert.Equal(3, Data.GetPlayerMagicEssenceCount());
        Assert.True(box == null);

        // Walking on past the lever to within 2 of the pickup, which is collected once
        axes["LeftHorizontal"].value = 1f;
        // One more second reaches x 7.5, 1.5 from the pickup.
        EngineLoop.Run(1f);
        axes["LeftHorizontal"].value = 0f;
        EngineLoop.Step();
        Assert.Equal(10, Data.GetPlayerCommonMaterialCount());
        Assert.True(pickup == null);
        // Nothing is in touch any more, so no Interact handler runs and user stays null.
        user = null;
        Press("Interact", true);
        Assert.Null(user);
    }

    [Fact]
    public void DamageGoesToShieldsThenHealthAndForceAndKillsWork()
    {
        PlayerController player = BuildStage();
        // The victim's instance ID ends each ShowDamageText and ShowCommonText entry in heard.
        int id = player.gameObject.GetInstanceID();

        // Resistance 10 halves the damage; the physic shield takes 80% of it; once it is gone
        // health takes the damage, with a text
        for (int i = 0; i < 10; i++)
        {
            Data.UpgradePhysicResist();
        }
        // With the ten resistance upgrades, this 50 is halved to 25 before the shield takes its
        // share.
        player.TakeDamage(50f, 0, 0f, 0);
        Assert.Equal(0.6f, Data.GetPhysicShieldPercentage(), 3);
        player.TakeDamage(100f, 0, 0f, 0);
        // This 60 is halved to 30, the number in the ShowDamageText entry with type 0.
        player.TakeDamage(60f, 0, 0f, 0);
        Assert.Equal(0.7f, Data.GetPlayerHealthPercentage(), 3);
        Assert.Contains("ShowDamageText:30:0:" + id, heard);

        // Magic shield of element 0: element 5 doubles the loss, 1 halves it, 0 passes it by
        player.TakeDamage(0f, 5, 10f, 0);
        Assert.Equal(0.6f, Data.GetMagicShieldPercentage(), 3);
        player.TakeDamage(0f, 1, 10f, 0);
        player.TakeDamage(0f, 0, 10f, 0);
        Assert.Equal(0.5f, Data.GetMagicShieldPercentage(), 3);
        // The element 2 hits reach health once the magic shield is used up; the 20 appears in the
        // text with type 2.
        player.TakeDamage(0f, 2, 100f, 0);
        player.TakeDamage(0f, 2, 20f, 0);
        Assert.Equal(0.5f, Data.GetPlayerHealthPercentage(), 3);
        Assert.Contains("ShowDamageText:20:2:" + id, heard);

        // A push of force 10 slows to a stop over half a second
        player.ImposeForce(Vector2.right, 10f);
        Assert.Equal(PlayerController.PlayerState.Manipulate, player.CurrentState);
        EngineLoop.Run(1f);
        Assert.Equal(PlayerController.PlayerState.Idle, player.CurrentState);
        Assert.InRange(player.transform.position.x, 2.3f, 2.7f);

        // A second player on the same stage, which GetOverwhelmed sends to the Dead state.
        PlayerController other = BuildPlayer("Other");
        player.InstantKill(null, "Trap");
        other.GetOverwhelmed(null);
        Assert.False(player.IsAlive);
        Assert.Equal(PlayerController.PlayerState.Dead, other.CurrentState);
        // InstantKill shows the info it was given and GetOverwhelmed shows a fixed text; both
        // entries carry type 0 and the victim's ID.
        Assert.Contains("ShowCommonText:Trap:0:" + id, heard);
        Assert.Contains("ShowCommonText:恶魔主宰:0:" + other.gameObject.GetInstanceID(), heard);
    }

    [Fact]
    public void DeathAtZeroHealthPlaysTheEffectAndOpensGameOver()
    {
        PlayerController player = BuildStage();
        // The window is built inactive with the child names WindowContent, ButtonArea,
        // RestartButton and ExitButton, and it is activated only after GameOverWindow is added.
        GameObject window = Inactive("GameOverWindow");
        GameObject content = Child("WindowContent", window.transform);
        content.AddComponent<Selectable>();
        Transform buttonArea = Child("ButtonArea", content.transform).transform;
        Child("RestartButton", buttonArea).AddComponent<Button>();
        Child("ExitButton", buttonArea).AddComponent<Button>();
        window.AddComponent<GameOverWindow>();
        window.SetActive(true);

        // Two hits of 1000 bring health to zero, and one step later the animator's DeadMark is
        // set.
        player.TakeDamage(1000f, 0, 0f, 0);
        player.TakeDamage(1000f, 0, 0f, 0);
        EngineLoop.Step();
        Assert.False(player.IsAlive);
        Assert.True(player.GetComponent<AnimatorStateMachine>().Animator.GetBool(Animator.StringToHash("DeadMark")));

        // The engine's part: the animator leaves the die state
        player.GetComponent<AnimatorStateMachine>().NotifyStateExit(Animator.StringToHash("Die"));
        // Leaving Die spawns the death effect and hides the weapons; a second later the player
        // object is destroyed and the game is over.
        Assert.NotNull(GameObject.Find("DeathEffect(Clone)"));
        Assert.False(player.transform.Find("LeftWeapon").gameObject.activeSelf);
        EngineLoop.Run(1f);
        Assert.True(player == null);
        Assert.True(GameSystem.Instance.isGameOver);
    }
}
