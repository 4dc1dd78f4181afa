/*
 * Runs the player character as a six-state machine (Idle, Move, Dodge, Immobile, Manipulate,
 * Dead). OnMachineStart wires the transitions, and input polling, physics-status checks and damage
 * hooks fire them. PreloadCharacter finds the weapon mounts and builds layer masks, OnMachineStart
 * attaches the interaction collections and starts the machine, and OnLazyLoad builds the magic
 * shield and the weapons. Each frame CharacterUpdate refreshes the collections, weapon cooldowns,
 * death check and pickups. While the game is executing and the player can operate, it also handles
 * facing, weapon swap, interaction, dodge and attack. Attack coroutines and the slash callbacks
 * share the isAttack and isPreAtk flags, and health, shields and mana are read and changed through
 * DynamicDataService.
 */
using System;
using System.Collections;
using UnityEngine;
using SeldaDex.Services;
using SeldaDex.Utils;

/// <summary>
/// 负责玩家角色行为的类型
/// </summary>
public class PlayerController : BaseCharacterController, IOverwhelming
    {
        /// <summary>
        /// 玩家的角色状态
        /// </summary>
        public enum PlayerState
        {
            Idle = 0,
            Move = 1,
            Dodge = 2,
            Immobile = 3,
            Manipulate = 4,
            Dead = 5
        }

        /// <summary>
        /// 玩家的状态机触发条件
        /// </summary>
        public enum PlayerTrigger
        {
            StartMove = 0,
            StopMove = 1,
            GetDodge = 2,
            DoneDodge = 3,
            GetImmobile = 4,
            DoneImmobile = 5,
            GetManipulate = 6,
            DoneManipulate = 7,
            BeKill = 8
        }

        /// <summary>
        /// 角色的外貌
        /// </summary>
        public GameObject characterAvatar;                 // 角色外貌
        /// <summary>
        /// Cached in PreloadCharacter. The dodge coroutine blanks and fades back its color, and
        /// ActivateDeathEffect blanks it again on death.
        /// </summary>
        private SpriteRenderer avatarSprite;               // 英雄外貌

        // 玩家角色使用的武器
        private Transform leftWeaponRoot;                  // 左手武器位于的挂点
        /// <summary>
        /// Created under leftWeaponRoot by GenerateWeaponControls. UpdatePlayerLeftWeaponControls
        /// destroys it and sets it to null so the next build recreates it.
        /// </summary>
        private WeaponAnimController leftWeaponController; // 左手的武器控制器
        /// <summary>
        /// The child sprite named "Area" under the left mount, used as the aim indicator of a magic
        /// weapon while the attack button is held. It is hidden again on release, on failed mana or
        /// on death.
        /// </summary>
        private SpriteRenderer leftMagicArea;              // 左手的MAGIC冲击区域

        private Transform rightWeaponRoot;                    // 右手武器位于的挂点
        private WeaponAnimController rightWeaponController;   // 右手的武器控制器
        private SpriteRenderer rightMagicArea;                // 右手的MAGIC冲击区域

        // 角色交互实现的相关变量
        private InteractableCollection interactables;

        // 角色的灵魂盒子实现的相关变量
        private InteractableCollection soulboxCollection;

        // 角色闪烁特效的相关变量
        private ResourceURI flashRes;

        /// <summary>
        /// 动态数据服务
        /// </summary>
        private DynamicDataService dynamicData;

        /// <summary>
        /// 角色的闪烁计时器
        /// </summary>
        private CommonTimer dodgeCooldownTimer;

        // 接取物品时使用的层级蒙版
        private LayerMask pickupMask;

        // 攻击时使用的标记位
        private bool isPreAtk;
        /// <summary>
        /// Set true for the whole life of an attack coroutine, so CheckPlayerAttack and
        /// UpdatePlayerWeaponSwap do nothing until the coroutine clears it. isLeftHand picks which
        /// mount is visible and which coroutine runs, and it starts true to match OnLazyLoad, which
        /// activates only the left mount.
        /// </summary>
        private bool isAttack;
        private bool isLeftHand = true;

        #region 角色基础行为实现 (常规行为)
        /// <summary>
        /// Builds everything the later setup steps depend on. OnMachineStart calls SetupRigid on
        /// both collections, so they must already exist. Weapon roots and magic areas are found by
        /// child name, and all three layer masks are built here.
        /// </summary>
        protected override void PreloadCharacter()
        {
            // 角色交互：
            interactables = new InteractableCollection();
            soulboxCollection = new InteractableCollection();

            // 角色初始化：
            avatarSprite = characterAvatar.GetComponent<SpriteRenderer>();

            leftWeaponRoot = this.FindComponent<Transform>("LeftWeapon");
            leftMagicArea = leftWeaponRoot.FindComponent<SpriteRenderer>("Area");

            rightWeaponRoot = this.FindComponent<Transform>("RightWeapon");
            rightMagicArea = rightWeaponRoot.FindComponent<SpriteRenderer>("Area");

            // 特效构建：
            flashRes = new ResourceURI("DodgeFlash", ResourceType.Asset_Bundle);

            // 图层构建：
            weaponMask = LayerMask.GetMask(new string[]
            {
                "StageStructure", "StageObject", "Enemy"
            });

            // Used only by the radius-2 overlap in UpdatePlayerPickup, so only StageObject
            // colliders are considered for pickup.
            pickupMask = LayerMask.GetMask(new string[]
            {
                "StageObject"
            });

            // Used by FlashTargetCheck to stop a dodge from ending inside structures or objects.
            // Unlike weaponMask, it leaves out Enemy, so a dodge may land next to or through
            // enemies.
            blockMask = LayerMask.GetMask(new string[]
            {
                "StageStructure", "StageObject"
            });

            // Starts with a total time of 0. When the configured cooldown is not 0, the first
            // UpdatePlayerDodge call resizes the timer and finishes it, so the first dodge is not
            // delayed.
            dodgeCooldownTimer = new CommonTimer(0f, false);

            // 魔法冲击区域
            leftMagicArea.gameObject.SetActive(false);
            // Both indicators start hidden. UpdateMagicIndicator shows one only while a magic
            // weapon attack is held.
            rightMagicArea.gameObject.SetActive(false);
        }

        /// <summary>
        /// Idle and Move grant every trigger except the Done ones, and Immobile and Manipulate can
        /// switch to each other. Dodge returns only to Idle, and Dead grants nothing. StartMachine
        /// is called last, after the data service, the weapon layer and the collections are set up.
        /// </summary>
        protected override void OnMachineStart()
        {
            SetupState(PlayerState.Idle)
                .Grant(PlayerState.Move, PlayerTrigger.StartMove)
                .Grant(PlayerState.Dodge, PlayerTrigger.GetDodge)
                .Grant(PlayerState.Immobile, PlayerTrigger.GetImmobile)
                .Grant(PlayerState.Manipulate, PlayerTrigger.GetManipulate)
                .Grant(PlayerState.Dead, PlayerTrigger.BeKill)
                .OnEntry(EnterIdle)
                .OnUpdate(UpdateIdle);

            SetupState(PlayerState.Move)
                .Grant(PlayerState.Idle, PlayerTrigger.StopMove)
                .Grant(PlayerState.Dodge, PlayerTrigger.GetDodge)
                .Grant(PlayerState.Immobile, PlayerTrigger.GetImmobile)
                .Grant(PlayerState.Manipulate, PlayerTrigger.GetManipulate)
                .Grant(PlayerState.Dead, PlayerTrigger.BeKill)
                .OnEntry(EnterMove)
                .OnUpdate(UpdateMove);

            // Dodge grants only DoneDodge, so no BeKill, GetImmobile or GetManipulate transition
            // is set up from it. Together with CanGetDamage returning false in Dodge, this makes
            // the dodge an invulnerable window until the coroutine fires DoneDodge.
            SetupState(PlayerState.Dodge)
                .Grant(PlayerState.Idle, PlayerTrigger.DoneDodge)
                .OnEntry(EnterDodge)
                .OnUpdate(UpdateDodge);

            SetupState(PlayerState.Immobile)
                .Grant(PlayerState.Idle, PlayerTrigger.DoneImmobile)
                .Grant(PlayerState.Manipulate, PlayerTrigger.GetManipulate)
                .Grant(PlayerState.Dead, PlayerTrigger.BeKill)
                .OnEntry(EnterImmobile)
                .OnUpdate(UpdateImmobile);

            SetupState(PlayerState.Manipulate)
                .Grant(PlayerState.Idle, PlayerTrigger.DoneManipulate)
                .Grant(PlayerState.Immobile, PlayerTrigger.GetImmobile)
                .Grant(PlayerState.Dead, PlayerTrigger.BeKill)
                .OnEntry(EnterManipulate)
                .OnUpdate(UpdateManipulate);

            // Dead has no grants, so it is the final state of the machine.
            SetupState(PlayerState.Dead)
                .OnEntry(EnterDead);

            SetupEntryState(PlayerState.Idle);

            // 初始化数据
            dynamicData = GameSystem.Instance.dynamicData;
            // 更新要攻击的图层
            dynamicData.UpdatePlayerWeapon(gameObject, weaponMask);

            // 初始化交互逻辑
            interactables.SetupRigid(characterRigid);
            // 初始化灵魂盒样式
            soulboxCollection.SetupRigid(characterRigid);

            StartMachine();
        }

        /// <summary>
        /// dynamicData is assigned here as well, because the shield and weapon setup below read
        /// from it. The shield resource path joins the prefix and the element number, so element 2
        /// gives "MagicShield_2".
        /// </summary>
        protected override void OnLazyLoad()
        {
            // 初始化动态数据数据
            dynamicData = GameSystem.Instance.dynamicData;

            // 初始化角色魔法盾
            int element = dynamicData.GetMagicShieldElement();
            magicShieldRes.resPath = string.Format("{0}{1}", "MagicShield_", element);
            GenerateMagicShield();

            // 初始化角色武器
            GenerateWeaponControls();

            // 设置默认武器
            leftWeaponRoot.gameObject.SetActive(true);
            // Only the left mount starts active, matching isLeftHand = true.
            // UpdatePlayerWeaponSwap later keeps exactly one of the two mounts active.
            rightWeaponRoot.gameObject.SetActive(false);

            // 死亡特效注册
            animatorStateMachine.RegisterStateExitMethod(dieStateAnimator, ActivateDeathEffect);
        }
        #endregion

        #region 角色基础行为实现 (Update控制)
        /// <summary>
        /// The collections refresh their top entries before UpdatePlayerInteract reads ListTop.
        /// Weapon cooldowns tick before attacks check Ready. UpdatePlayerStatus runs before input,
        /// so an empty health bar fires BeKill before any action is taken that frame. Cooldowns,
        /// the death check and pickups run even when the game is not executing.
        /// </summary>
        protected override void CharacterUpdate()
        {
            // 角色附加逻辑
            interactables.UpdateListTop();
            soulboxCollection.UpdateListTop();

            // 武器模块处理
            UpdateWeaponTimer(Time.deltaTime);

            // 状态机更新
            UpdatePlayerStatus();

            // 拾取物品
            UpdatePlayerPickup();

            // Mana regeneration and all input-driven actions pause while the game is not
            // executing.
            if (GameSystem.Instance.isGameExecute)
            {
                // 获得精力
                dynamicData.UpdateManaAutoRestore(Time.deltaTime);

                // 判定是否为可操作状态
                if (CanOperate())
                {
                    // 更新玩家朝向
                    if (InputManager.Instance.Data.rightAxis != Vector2.zero)
                    {
                        // Facing changes only while the right stick is off center, so the last aim
                        // direction is kept when the stick is released.
                        UpdatePlayerFacing();
                    }

                    // =====> 更新交互行为 <=====
                    // 角色切换武器
                    UpdatePlayerWeaponSwap();
                    // 角色交互处理
                    UpdatePlayerInteract();
                    // 角色进入闪烁
                    UpdatePlayerDodge();
                    // 处理玩家攻击行为
                    CheckPlayerAttack();
                }
            }
        }


        #endregion

        #region 角色常规行为处理 (行为实现)
        /// <summary>
        /// 更新玩家移动，为了能够做出强制移动等效果，需要接受高层输入
        /// </summary>
        private void UpdatePlayerMovement(Vector2 dir)
        {
            // The speed is read from dynamicData on every call, so a stat change takes effect on
            // the next Move update. The direction comes from the caller, and UpdateMove passes the
            // normalized left stick.
            characterMoveDir = dir;
            characterMoveSpeed = dynamicData.GetPlayerMoveSpeed();
        }

        /// <summary>
        /// 更新玩家闪烁
        /// </summary>
        private void UpdatePlayerDodge()
        {
            // 刷新闪烁冷却状态
            if (dodgeCooldownTimer.GetTotalTime() != dynamicData.GetDodgeCooldownTime())
            {
                // When the configured cooldown changes, the timer is resized and finished at once.
                // For example, going from 1 to 0.5 seconds cancels any cooldown still pending.
                dodgeCooldownTimer.ChangeTotalTime(dynamicData.GetDodgeCooldownTime());
                dodgeCooldownTimer.FinishTimer();
            }

            // This runs only from the CanOperate branch of CharacterUpdate, so the cooldown does
            // not advance while the player is immobile or the game is not executing.
            dodgeCooldownTimer.UpdateTimer(Time.deltaTime);

            // 闪烁检定
            if (InputManager.Instance.Data.dodgeDown && dodgeCooldownTimer.Done)
            {
                // Only Idle and Move grant GetDodge. The cooldown restarts inside UpdateDodgeMove,
                // not here.
                FireTrigger(PlayerTrigger.GetDodge);
            }
        }

        /// <summary>
        /// 更新玩家武器切换
        /// </summary>
        private void UpdatePlayerWeaponSwap()
        {
            // 满足条件时，允许玩家切换左右手的武器
            if (IsAlive && !isAttack)
            {
                // 按下交换键
                if (InputManager.Instance.Data.rightSwitch)
                {
                    // A swap toggles the hand and shows only that hand's mount. It is refused
                    // while alive is false or an attack coroutine is running.
                    isLeftHand = !isLeftHand;
                    leftWeaponRoot.gameObject.SetActive(isLeftHand);
                    rightWeaponRoot.gameObject.SetActive(!isLeftHand);
                    // 广播武器切换更新
                    GameSystem.BroadcastPlayerWeaponSwap(isLeftHand);
                }
            }
        }

        /// <summary>
        /// 更新玩家交互逻辑
        /// </summary>
        private void UpdatePlayerInteract()
        {
            // 监听交互按键
            if (InputManager.Instance.Data.interactDown)
            {
                // 接受交互行为
                var itTop = interactables.ListTop;
                // ListTop can be null when nothing is registered, so the component lookup is
                // guarded. The Interactable must also report CanInteract.
                Interactable it = itTop == null ? null : itTop.GetComponent<Interactable>();
                if (it != null && it.CanInteract())
                {
                    it.Interact(gameObject);
                }
                // The soul box is checked on its own in the same key press, so one press can both
                // interact and break a soul box.
                var boxTop = soulboxCollection.ListTop;
                ISoulBreaker soulbox = boxTop == null ? null : boxTop.GetComponent<ISoulBreaker>();
                // SoulBreak is called only when CheckLastDeath returns false.
                if (soulbox != null && !soulbox.CheckLastDeath())
                {
                    soulbox.SoulBreak(gameObject);
                }
            }
        }

        /// <summary>
        /// 更新玩家角色朝向
        /// </summary>
        private void UpdatePlayerFacing()
        {
            // Called only when the right stick is off center. The raw axis is normalized, so the
            // stick magnitude does not affect the facing.
            InputManager.PlayerInputData data = InputManager.Instance.Data;

            // 更新角色左右朝向
            this.characterFaceDir = data.rightRawAxis.normalized;
            // The dot product with right is just the x component. Any aim with x >= 0, including
            // straight up or down, faces right.
            float dot = Vector2.Dot(characterFaceDir, Vector2.right);

            Vector3 scale = Vector3.one;
            if (dot >= 0)
            {
                characterAvatar.GetComponent<SpriteRenderer>().flipX = false;
                scale.x = 1.0f;
            }
            else
            {
                characterAvatar.GetComponent<SpriteRenderer>().flipX = true;
                scale.x = -1.0f;
            }

            // Both mounts share the body's horizontal mirror, so the inactive weapon is already
            // oriented correctly when the player swaps to it.
            leftWeaponRoot.localScale = scale;
            rightWeaponRoot.localScale = scale;

            // The face direction is passed on so the weapon mounts rotate toward the aim.
            UpdatePlayerSlash(characterFaceDir);
        }

        /// <summary>
        /// 更新玩家近战攻击的方向
        /// </summary>
        /// <param name="dir"></param>
        private void UpdatePlayerSlash(Vector2 dir)
        {
            // A zero direction leaves the rotation unchanged. A mount mirrored with x-scale -1 has
            // its local x axis flipped, so right is set to -dir to make the mirrored weapon point
            // along dir. For example, aiming (-1,0) sets right to (1,0).
            if (dir != Vector2.zero)
            {
                if (leftWeaponRoot != null)
                {
                    if (leftWeaponRoot.localScale.x >= 0)
                    {
                        leftWeaponRoot.right = dir.normalized;
                    }
                    else
                    {
                        leftWeaponRoot.right = -dir.normalized;
                    }
                }

                if (rightWeaponRoot != null)
                {
                    if (rightWeaponRoot.localScale.x >= 0)
                    {
                        rightWeaponRoot.right = dir.normalized;
                    }
                    else
                    {
                        rightWeaponRoot.right = -dir.normalized;
                    }
                }
            }
        }

        /// <summary>
        /// 更新玩家武器的冷却计时器
        /// </summary>
        /// <param name="deltaTime"></param>
        private void UpdateWeaponTimer(float deltaTime)
        {
            // Weapon cooldowns live in dynamicData. This runs before CheckPlayerAttack in the same
            // frame, so Ready reflects the current frame.
            dynamicData.UpdateWeaponTimer(deltaTime);
        }

        /// <summary>
        /// Destroying the controller and clearing the field makes GenerateWeaponControls rebuild
        /// the left weapon from the current weapon type. The null check there is what triggers the
        /// rebuild, because Unity destroys the object only at the end of the frame.
        /// </summary>
        public void UpdatePlayerLeftWeaponControls()
        {
            // 删除左手武器
            Destroy(leftWeaponController.gameObject);
            leftWeaponController = null;
            // 更新武器表现
            GenerateWeaponControls();
        }

        /// <summary>
        /// Same as the left-hand version, but clears only the right controller. The left one is
        /// kept, although the rotation setup for both hands runs again.
        /// </summary>
        public void UpdatePlayerRightWeaponControls()
        {
            // 删除右手武器
            Destroy(rightWeaponController.gameObject);
            rightWeaponController = null;
            // 更新武器表现
            GenerateWeaponControls();
        }

        /// <summary>
        /// 生成武器控制器
        /// </summary>
        protected override void GenerateWeaponControls()
        {
            // Reads the current left weapon type. A controller is created only when none exists
            // and the type's resource path has data. It is parented to the mount with zero local
            // position and unit scale, so it follows the mount's mirroring and rotation.
            int leftType = dynamicData.GetPlayerLeftWeaponType();
            int leftElement = dynamicData.GetPlayerLeftElement();

            if (leftWeaponController == null)
            {
                ResourceURI leftWeaponRes = GetWeaponControllerURI(leftType);

                if (leftWeaponRes.resPath.HasData())
                {
                    GameObject LeftWeaponAsset = GameSystem.CreateObject(leftWeaponRes);
                    LeftWeaponAsset.transform.SetParent(leftWeaponRoot);
                    LeftWeaponAsset.transform.localPosition = Vector3.zero;
                    LeftWeaponAsset.transform.localScale = Vector3.one;
                    leftWeaponController = LeftWeaponAsset.GetComponent<WeaponAnimController>();
                }
            }

            // Close weapons are turned -90 degrees on z. LeftSlashCallback is registered on the
            // weapon FX at 0.05, and that callback deals the melee hit and clears isPreAtk. Gun
            // weapons keep zero rotation, and every other type also gets -90 degrees.
            if (WeaponConfig.CheckCloseWeapon(leftType))
            {
                Vector3 angles = Vector3.zero;
                angles.z = -90.0f;
                leftWeaponController.transform.localEulerAngles = angles;

                leftWeaponController.weaponFX.RegisterEvent(0.05f, LeftSlashCallback);
            }
            else if (WeaponConfig.CheckGunWeapon(leftType))
            {
                leftWeaponController.transform.localEulerAngles = Vector3.zero;
            }
            else
            {
                Vector3 angles = Vector3.zero;
                angles.z = -90.0f;
                leftWeaponController.transform.localEulerAngles = angles;
            }

            // The right hand repeats the same create-and-orient steps with the right weapon type
            // and RightSlashCallback.
            int rightType = dynamicData.GetPlayerRightWeaponType();
            int rightElement = dynamicData.GetPlayerRightElement();

            if (rightWeaponController == null)
            {
                ResourceURI rightWeaponRes = GetWeaponControllerURI(rightType);
                if (rightWeaponRes.resPath.HasData())
                {
                    GameObject RightWeaponAsset = GameSystem.CreateObject(rightWeaponRes);
                    RightWeaponAsset.transform.SetParent(rightWeaponRoot);
                    RightWeaponAsset.transform.localPosition = Vector3.zero;
                    RightWeaponAsset.transform.localScale = Vector3.one;
                    rightWeaponController = RightWeaponAsset.GetComponent<WeaponAnimController>();
                }
            }

            if (WeaponConfig.CheckCloseWeapon(rightType))
            {
                Vector3 angles = Vector3.zero;
                angles.z = -90.0f;
                rightWeaponController.transform.localEulerAngles = angles;

                rightWeaponController.weaponFX.RegisterEvent(0.05f, RightSlashCallback);
            }
            else if (WeaponConfig.CheckGunWeapon(rightType))
            {
                rightWeaponController.transform.localEulerAngles = Vector3.zero;
            }
            else
            {
                Vector3 angles = Vector3.zero;
                angles.z = -90.0f;
                rightWeaponController.transform.localEulerAngles = angles;
            }
        }

        /// <summary>
        /// Movement speed is halved while the physics status reports a slowdown, and set back to 1
        /// otherwise.
        /// </summary>
        private void UpdatePlayerStatus()
        {
            // 配合状态设定不同数值
            characterMoveSpeedRatio = physicStatus.CheckSlowDown() ? 0.5f : 1.0f;

            // 空血判定死亡
            if (!dynamicData.PlayerHasHealth())
            {
                // This fires on every frame while health is empty. After the first one, Dead
                // grants no further transitions.
                FireTrigger(PlayerTrigger.BeKill);
                return;
            }
        }

        private void UpdatePlayerPickup()
        {
            if (IsAlive)
            {
                // Collects StageObject colliders within 2 units of the rigidbody, but only while
                // alive. Each one whose tag passes CheckPickupTag has its IPickup component called
                // with the player.
                Collider2D[] cols = Physics2D.OverlapCircleAll(characterRigid.position, 2.0f, pickupMask);
                if (cols != null && cols.Length > 0)
                {
                    foreach (var it in cols)
                    {
                        if (it.tag.CheckPickupTag())
                        {
                            it.GetComponent<IPickup>().Pickup(gameObject);
                        }
                    }
                }
            }
        }
        #endregion

        #region 角色攻击控制处理
        /// <summary>
        /// The isAttack guard lets only one attack coroutine run at a time. Attacks are refused
        /// while in the Manipulate state, and the held hand decides which coroutine starts.
        /// </summary>
        private void CheckPlayerAttack()
        {
            if (IsAlive && !isAttack)
            {
                // 不能在魔法扭曲状态下进行攻击
                if (CurrentState.Equals(PlayerState.Manipulate))
                {
                    return;
                }

                // 按下攻击键将会触发攻击行为， 按住则执行对应技能的蓄力行为， 直到松开
                if (InputManager.Instance.Data.rightAttackDown)
                {
                    // 执行不同的路径
                    if (isLeftHand)
                    {
                        StartCoroutine(ExecutePlayerLeftAttack());
                    }
                    else
                    {
                        StartCoroutine(ExecutePlayerRightAttack());
                    }
                }
            }
        }

        /// <summary>
        /// Reads the weapon type and mana cost once at the start, then checks the button every
        /// frame until rightAttackUp. Close weapons swing once per isPreAtk cycle. Shooting weapons
        /// fire on every frame where the weapon is Ready and mana suffices. Magic weapons show the
        /// indicator while held and cast at its position on release.
        /// </summary>
        private IEnumerator ExecutePlayerLeftAttack()
        {
            IWeapon leftWeapon = dynamicData.GetPlayerLeftWeapon();
            int leftWeaponType = leftWeapon.GetWeaponType();
            float manaCost = leftWeapon.GetWeaponManaCost();
            isAttack = true;

            while (true)
            {
                // 未松手时，判定当前武器的攻击
                if (!InputManager.Instance.Data.rightAttackUp)
                {
                    if (WeaponConfig.CheckCloseWeapon(leftWeaponType))
                    {
                        if (!isPreAtk)
                        {
                            if (leftWeapon.Ready())
                            {
                                // isPreAtk is set before the mana check, so no second swing can
                                // start during this one. It is cleared at once when mana is short;
                                // otherwise LeftSlashCallback clears it when the swing's FX event
                                // fires, which lets a held button swing again.
                                isPreAtk = true;
                                // 精力不够，无法启动武器
                                if (dynamicData.CheckPlayerMana(manaCost))
                                {
                                    leftWeaponController.DoAttack();
                                    dynamicData.PlayerConsumeMana(manaCost);
                                }
                                else
                                {
                                    isPreAtk = false;
                                }
                            }
                        }
                    }
                    else if (WeaponConfig.CheckShootWeapon(leftWeaponType))
                    {
                        if (!isPreAtk)
                        {
                            if (leftWeapon.Ready())
                            {
                                // 精力不够，无法启动武器
                                if (dynamicData.CheckPlayerMana(manaCost))
                                {
                                    leftWeaponController.DoAttack();
                                    // Hand -1 selects the left weapon in TakeShot. The shot starts
                                    // at the controller's effect position and travels along the
                                    // face direction.
                                    TakeShot(-1, leftWeaponController.GetEffectPosition(), characterFaceDir);
                                    dynamicData.PlayerConsumeMana(manaCost);
                                }
                                else
                                {
                                    isPreAtk = false;
                                }
                            }
                        }

                    }
                    else if (WeaponConfig.CheckMagicWeapon(leftWeaponType))
                    {
                        if (!isPreAtk)
                        {
                            if (leftWeapon.Ready())
                            {
                                // The indicator is refreshed on every held frame, so its offset
                                // follows the current stick magnitude.
                                UpdateMagicIndicator(leftMagicArea, leftWeaponType);
                            }
                        }
                    }
                }
                // 松手时，判定当前技能
                else
                {
                    // On release, a magic weapon casts only if it is Ready and mana suffices. When
                    // mana is short, the indicator is simply hidden.
                    if (WeaponConfig.CheckMagicWeapon(leftWeaponType))
                    {
                        if (leftWeapon.Ready())
                        {
                            // 精力不够
                            if (dynamicData.CheckPlayerMana(manaCost))
                            {
                                leftWeaponController.DoAttack();
                                ReleaseMagic(-1, leftMagicArea.transform.position);
                                dynamicData.PlayerConsumeMana(manaCost);
                            }
                            else
                            {
                                leftMagicArea.gameObject.SetActive(false);
                            }
                        }
                    }

                    // The flags are cleared one frame after the release is handled, so
                    // CheckPlayerAttack cannot start a new attack until then.
                    yield return null;
                    isAttack = false;
                    isPreAtk = false;
                    yield break;
                }

                yield return null;
            }
        }

        /// <summary>
        /// Mirrors ExecutePlayerLeftAttack for the right hand, passing hand 1 to TakeShot and
        /// ReleaseMagic and using the right magic area.
        /// </summary>
        private IEnumerator ExecutePlayerRightAttack()
        {
            IWeapon rightWeapon = dynamicData.GetPlayerRightWeapon();
            int rightWeaponType = rightWeapon.GetWeaponType();
            float manaCost = rightWeapon.GetWeaponManaCost();
            isAttack = true;

            while (true)
            {
                // 未松手时，判定当前武器的攻击
                if (!InputManager.Instance.Data.rightAttackUp)
                {
                    if (WeaponConfig.CheckCloseWeapon(rightWeaponType))
                    {
                        if (!isPreAtk)
                        {
                            if (rightWeapon.Ready())
                            {
                                isPreAtk = true;

                                // 精力不够，无法启动武器
                                if (dynamicData.CheckPlayerMana(manaCost))
                                {
                                    rightWeaponController.DoAttack();
                                    dynamicData.PlayerConsumeMana(manaCost);
                                }
                                else
                                {
                                    isPreAtk = false;
                                }
                            }
                        }
                    }
                    else if (WeaponConfig.CheckShootWeapon(rightWeaponType))
                    {
                        if (!isPreAtk)
                        {
                            if (rightWeapon.Ready())
                            {
                                // 精力不够，无法启动武器
                                if (dynamicData.CheckPlayerMana(manaCost))
                                {
                                    rightWeaponController.DoAttack();
                                    TakeShot(1, rightWeaponController.GetEffectPosition(), characterFaceDir);
                                    dynamicData.PlayerConsumeMana(manaCost);
                                }
                                else
                                {
                                    isPreAtk = false;
                                }
                            }
                        }

                    }
                    else if (WeaponConfig.CheckMagicWeapon(rightWeaponType))
                    {
                        if (!isPreAtk)
                        {
                            if (rightWeapon.Ready())
                            {
                                UpdateMagicIndicator(rightMagicArea, rightWeaponType);
                            }
                        }
                    }
                }
                // 松手时，判定当前技能
                else
                {
                    if (WeaponConfig.CheckMagicWeapon(rightWeaponType))
                    {
                        if (rightWeapon.Ready())
                        {
                            // 精力不够
                            if (dynamicData.CheckPlayerMana(manaCost))
                            {
                                rightWeaponController.DoAttack();
                                ReleaseMagic(1, rightMagicArea.transform.position);
                                dynamicData.PlayerConsumeMana(manaCost);
                            }
                            else
                            {
                                rightMagicArea.gameObject.SetActive(false);
                            }

                        }
                    }

                    yield return null;
                    isAttack = false;
                    isPreAtk = false;
                    yield break;
                }

                yield return null;
            }
        }

        /// <summary>
        /// Called by the weapon FX event registered in GenerateWeaponControls. It fetches the
        /// current left weapon, not the one captured by the coroutine, deals the hit from the
        /// rigidbody along the face direction, and clears isPreAtk so the next swing can begin.
        /// </summary>
        private void LeftSlashCallback(GameObject vfx)
        {
            IWeapon leftWeapon = dynamicData.GetPlayerLeftWeapon();
            leftWeapon?.DoAttack(characterRigid.position, characterFaceDir);
            isPreAtk = false;
        }

        private void RightSlashCallback(GameObject vfx)
        {
            IWeapon rightWeapon = dynamicData.GetPlayerRightWeapon();
            rightWeapon?.DoAttack(characterRigid.position, characterFaceDir);
            isPreAtk = false;
        }

        /// <summary>
        /// 更新魔法的冲击区域
        /// </summary>
        /// <param name="area"></param>
        /// <param name="weaponType"></param>
        private void UpdateMagicIndicator(SpriteRenderer area, int weaponType)
        {
            // 显示冲击区域
            if (!area.gameObject.activeSelf)
            {
                // Activates the indicator only when it is hidden, so holding the button does not
                // reactivate it on every frame.
                area.gameObject.SetActive(true);
            }

            // 设置魔法冲击区域大小
            if (weaponType == 10)
            {
                // Type 10 gets a 6x6 area and type 11 a 10x10 area. Any other type keeps whatever
                // size the sprite already had.
                area.size = (Vector2.one * 3f) * 2f;
            }
            else if (weaponType == 11)
            {
                area.size = (Vector2.one * 5f) * 2f;
            }

            // 检定偏移量大小
            area.transform.localPosition = GetMagicOffsetByType(weaponType);
        }

        /// <summary>
        /// 触发远程武器的攻击接口
        /// </summary>
        /// <param name="hand"></param>
        /// <param name="gunPoint"></param>
        /// <param name="dir"></param>
        private void TakeShot(int hand, Vector3 gunPoint, Vector2 dir)
        {
            // Hand -1 means the left weapon, and any other value means the right. Both paths clear
            // isPreAtk after the shot.
            if (hand == -1)
            {
                IWeapon leftWeapon = dynamicData.GetPlayerLeftWeapon();
                leftWeapon.DoAttack(gunPoint, dir);
                isPreAtk = false;
            }
            else
            {
                IWeapon rightWeapon = dynamicData.GetPlayerRightWeapon();
                rightWeapon.DoAttack(gunPoint, dir);
                isPreAtk = false;
            }
        }


        /// <summary>
        /// 触发魔法释放接口
        /// </summary>
        /// <param name="hand"></param>
        /// <param name="magicPoint"></param>
        private void ReleaseMagic(int hand, Vector2 magicPoint)
        {
            // The magic is cast at the indicator's world position with a zero direction. The
            // Vector3 position passed by the caller is converted to Vector2, so z is dropped. The
            // indicator is then hidden and isPreAtk cleared.
            if (hand == -1)
            {
                IWeapon leftWeapon = dynamicData.GetPlayerLeftWeapon();
                leftWeapon.DoAttack(magicPoint, Vector2.zero);
                leftMagicArea.gameObject.SetActive(false);
                isPreAtk = false;
            }
            else
            {
                IWeapon rightWeapon = dynamicData.GetPlayerRightWeapon();
                rightWeapon.DoAttack(magicPoint, Vector2.zero);
                rightMagicArea.gameObject.SetActive(false);
                isPreAtk = false;
            }
        }

        /// <summary>
        /// 检定不同类型的魔法攻击类型的偏移量
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private Vector3 GetMagicOffsetByType(int type)
        {
            // Only type 10 gets an offset. It lies along the mount's local right, which
            // UpdatePlayerSlash points at the aim, and it scales with the right stick magnitude.
            // With a joystick, a magnitude of 0.75 becomes 3. A magnitude of 1.2 becomes 4.8,
            // which is then capped to 4.
            Vector3 offset = Vector3.zero;

            // 排除类型，仅有小球有偏移量
            if (type == 10)
            {
                offset = Vector3.right * InputManager.Instance.Data.rightRawAxis.magnitude;

                // 摇杆操控时放大偏移量
                if (GameSystem.Instance.gameConfigs.inputType == InputManager.BaseInput.InputJoystick)
                {
                    offset *= 4f;
                }

                if (4 < offset.magnitude)
                {
                    offset = offset.normalized * 4f;
                }
            }

            return offset;
        }
        #endregion

        #region 角色状态机控制实现
        /// <summary>
        /// Clears both the walk and dizzy animator flags, since Immobile and Manipulate return here
        /// and would otherwise leave the dizzy pose on.
        /// </summary>
        private void EnterIdle()
        {
            // 清空行为使能
            characterMoveDir = Vector2.zero;
            // 清空步标记
            animatorStateMachine.Animator.SetBool(hashWalkMarkAnimator, false);
            animatorStateMachine.Animator.SetBool(hashDizzyMarkAnimator, false);
        }

        /// <summary>
        /// Any left stick input moves the player out of Idle. Movement itself happens in
        /// UpdateMove.
        /// </summary>
        private void UpdateIdle()
        {
            // 行为指令检查
            if (InputManager.Instance.Data.leftAxis != Vector2.zero)
            {
                FireTrigger(PlayerTrigger.StartMove);
            }
        }

        private void EnterMove()
        {
            // 设置步标记
            animatorStateMachine.Animator.SetBool(hashWalkMarkAnimator, true);
        }

        /// <summary>
        /// A zero stick normalizes to zero, so the last call sets a zero direction before StopMove
        /// returns the player to Idle.
        /// </summary>
        private void UpdateMove()
        {
            // 行为指令检查
            Vector2 dir = InputManager.Instance.Data.leftAxis;

            // 更新移动
            UpdatePlayerMovement(dir.normalized);

            // 停止检查
            if (dir == Vector2.zero)
            {
                FireTrigger(PlayerTrigger.StopMove);
            }
        }

        /// <summary>
        /// The dodge runs entirely inside the coroutine, which fires DoneDodge itself, so
        /// UpdateDodge has nothing to do.
        /// </summary>
        private void EnterDodge()
        {
            // 开启移动协程
            StartCoroutine(UpdateDodgeMove());
        }

        private void UpdateDodge()
        {
        }

        /// <summary>
        /// Movement stops on entry. UpdateImmobile returns to Idle once the physics status allows
        /// operation again.
        /// </summary>
        private void EnterImmobile()
        {
            characterMoveDir = Vector2.zero;
            characterMoveSpeed = 0;

            // 设置晕厥标记
            animatorStateMachine.Animator.SetBool(hashDizzyMarkAnimator, true);
        }

        private void UpdateImmobile()
        {
            if (physicStatus.CheckCanOperate())
            {
                FireTrigger(PlayerTrigger.DoneImmobile);
            }
        }

        /// <summary>
        /// Takes the direction and force that ImposeForce stored before it fired the trigger, and
        /// restarts the slowdown timer.
        /// </summary>
        private void EnterManipulate()
        {
            characterMoveDir = imposeForceDir;
            characterMoveSpeed = imposeForceValue;

            // 执行清空计时器
            manipulateTimer.ResetTimer();

            // 设置晕厥标记
            animatorStateMachine.Animator.SetBool(hashDizzyMarkAnimator, true);
        }

        private void UpdateManipulate()
        {
            manipulateTimer.UpdateTimer(Time.deltaTime);

            if (!manipulateTimer.Done)
            {
                // Speed slows linearly from the imposed force to 0 over the timer. A force of 10
                // at 50 percent gives a speed of 5. After the timer ends, the player stays in this
                // state until the physics status allows operation.
                characterMoveSpeed = Mathf.Lerp(imposeForceValue, 0, manipulateTimer.GetPercentage());
            }
            else
            {
                // 检定当前状态
                if (physicStatus.CheckCanOperate())
                {
                    FireTrigger(PlayerTrigger.DoneManipulate);
                }
            }
        }

        /// <summary>
        /// 检定玩家死亡
        /// </summary>
        private void EnterDead()
        {
            // 清空行为使能
            characterMoveDir = Vector2.zero;
            // 设置死亡标记
            animatorStateMachine.Animator.SetBool(hashDeadMarkAnimator, true);

            // 保持不使用物理
            IsAlive = false;
            // Disabling simulation takes the body out of physics. isDying is consumed once by
            // ActivateDeathEffect when the die animator state exits.
            characterRigid.simulated = false;
            isDying = true;
        }

        #endregion

        #region 角色状态机调用实现

        /// <summary>
        /// 检查角色是否能被操纵
        /// </summary>
        /// <returns></returns>
        protected bool CanOperate()
        {
            // All input handling in CharacterUpdate depends on this physics status check.
            return physicStatus.CheckCanOperate();
        }

        /// <summary>
        /// 强制角色回到空闲状态
        /// </summary>
        protected void StopBehavior()
        {
            // Switches to Idle with ChangeState rather than firing a trigger. The damage-over-time
            // type 1 uses it.
            ChangeState(PlayerState.Idle);
        }

        #endregion

        #region 角色行为协程实现

        /// <summary>
        /// Hides the sprite and disables physics, plays the flash effect and sound, and restarts
        /// the dodge cooldown. After one frame it moves the transform, after another it fades the
        /// sprite back in, then restores physics and fires DoneDodge.
        /// </summary>
        private IEnumerator UpdateDodgeMove()
        {
            // 缓存角色渲染
            Color originColor = avatarSprite.color;

            // 取消移动效果
            characterRigid.simulated = false;
            // 关闭渲染组件
            avatarSprite.color = Color.clear;
            // 创建闪烁特效
            GameObject flash = GameSystem.CreateObject(flashRes);
            // The flash effect spawns at the starting position, before the jump.
            flash.transform.position = transform.position;
            ParticleController effectCtrl = flash.GetComponent<ParticleController>();
            effectCtrl.SetupAutoDestroy();
            effectCtrl.StartPlay();

            // 触发闪烁冷却
            dodgeCooldownTimer.ResetTimer();

            // 播放闪烁的音效
            GameSystem.PlaySFX("DodgeFlash");

            // Waits one frame so the hidden sprite and the effect show before the move.
            yield return null;

            // 开始闪烁
            Vector3 finalPos = transform.position;

            // 如果方向操控不为空，使用操控方向
            if (InputManager.Instance.Data.leftAxis != Vector2.zero)
            {
                // The jump distance equals the current move speed in units, not scaled by time. A
                // speed of 5 moves 5 units along the move direction, or along the facing when the
                // left stick is centered.
                finalPos += (Vector3)(characterMoveDir * characterMoveSpeed);
            }
            else // 如果方向操控为空，使用朝向
            {
                finalPos += (Vector3)(characterFaceDir * characterMoveSpeed);
            }

            // The target is clamped to the map and pulled back from blocking colliders before the
            // transform is set.
            transform.position = FlashTargetCheck(finalPos);

            yield return null;

            // 开始重新渲染
            float timer = 0;
            // The timer rises by ten times the frame time, so the fade takes about 0.1 second at
            // any frame rate, roughly 6 frames at 60 fps.
            while (timer < 1)
            {
                timer += Time.deltaTime * 10f;
                avatarSprite.color = Color.Lerp(Color.clear, originColor, timer);
                yield return null;
            }

            // 恢复移动效果
            characterRigid.simulated = true;
            // Physics is restored before DoneDodge, so the player is never back in Idle while the
            // body is still disabled.
            FireTrigger(PlayerTrigger.DoneDodge);
        }

        #endregion

        #region 基础角色行为重载

        /// <summary>
        /// 闪烁过程中需要检定碰撞
        /// </summary>
        private Vector3 FlashTargetCheck(Vector3 targetPosition)
        {
            // 黑线位置检定
            targetPosition = GameSystem.Instance.mapService.ClampPointWithinMap(targetPosition, this.characterCollider.radius);

            // 范围检定
            if (Physics2D.OverlapCircle(targetPosition, characterCollider.radius, blockMask) != null)
            {
                // When the target overlaps a blocker, a circle of the collider's radius is cast
                // from the current body position toward it. If nothing is hit, the clamped target
                // is returned unchanged.
                Vector2 delta = (Vector2)targetPosition - characterRigid.position;
                RaycastHit2D hitInfo = Physics2D.CircleCast(characterRigid.position, characterCollider.radius, delta.normalized, delta.magnitude, blockMask);
                // 碰撞点： 圆心碰撞点加法向半径
                if (hitInfo)
                {
                    // Places the center one radius off the hit surface. With radius 0.5, a hit at
                    // (3,0) with normal (-1,0) gives (2.5,0).
                    return hitInfo.point + hitInfo.normal * characterCollider.radius;
                }
            }
            return targetPosition;
        }

        /// <summary>
        /// 激活死亡特效
        /// </summary>
        private void ActivateDeathEffect()
        {
            // The isDying guard makes the effect run once for each EnterDead, even though the
            // animator callback can fire on any exit from the die state.
            if (isDying)
            {
                leftMagicArea.gameObject.SetActive(false);
                rightMagicArea.gameObject.SetActive(false);
                leftWeaponRoot.gameObject.SetActive(false);
                rightWeaponRoot.gameObject.SetActive(false);
                elementBuffer.gameObject.SetActive(false);
                physicStatus.gameObject.SetActive(false);
                // 播放死亡特效
                GameObject effect = GameSystem.CreateObject(deathEffectRes);
                effect.transform.position = transform.position;
                ParticleController ctrl = effect.GetComponent<ParticleController>();
                // The player object is destroyed only in OnAfterDeath, after the death particles
                // finish.
                ctrl.RegisterFinishCallback(OnAfterDeath);
                ctrl.SetupAutoDestroy();
                ctrl.StartPlay();
                // 关闭角色渲染
                avatarSprite.color = Color.clear;

                GameSystem.PlaySFX("CharacterDeath");

                isDying = false;
            }
        }

        private void OnAfterDeath(GameObject vfx)
        {
            // 关闭角色
            Destroy(gameObject);
            // 战斗失败
            GameSystem.PlaySFX("GameOver");
            // Requests the game over window with the identifier's tag name, after the player
            // object is queued for destruction.
            WindowUtils.RequestGameOverWindow(identifier.TagName);
        }
        #endregion

        #region 角色接口
        /// <summary>
        /// 碰撞可交互物
        /// </summary>
        public void RegisterInteractable(GameObject it)
        {
            // Adds the object to the collection whose top entry UpdatePlayerInteract uses when the
            // interact key is pressed.
            interactables.RegisterObject(it);
        }

        /// <summary>
        /// 取消碰撞可交互物
        /// </summary>
        public void UnregisterInteractable(GameObject it)
        {
            interactables.UnregisterObject(it);
        }

        /// <summary>
        /// 碰撞到灵魂盒
        /// </summary>
        /// <param name="soulbox"></param>
        public void RegisterSoulBox(GameObject soulbox)
        {
            // Adds the object to the soul box collection that UpdatePlayerInteract checks on the
            // same key press.
            soulboxCollection.RegisterObject(soulbox);
        }

        /// <summary>
        /// 取消碰撞到灵魂盒
        /// </summary>
        /// <param name="soulbox"></param>
        public void UnregisterSoulBox(GameObject soulbox)
        {
            soulboxCollection.UnregisterObject(soulbox);
        }

        /// <summary>
        /// 实现统领者一击必杀的功能
        /// </summary>
        /// <param name="src"></param>
        public void GetOverwhelmed(GameObject src)
        {
            // A one-hit kill that ignores src. It shows the fixed text and fires BeKill, which has
            // a granted transition from every state except Dodge and Dead.
            DispatchCommonInfo("恶魔主宰");
            FireTrigger(PlayerTrigger.BeKill);
        }

        /// <summary>
        /// 是否允许受到伤害
        /// </summary>
        /// <returns></returns>
        public override bool CanGetDamage()
        {
            // Damage is refused only while dodging.
            return !CurrentState.Equals(PlayerState.Dodge);
        }

        #region 角色状态条接口
        protected override void GetImmobile()
        {
            // Only Idle, Move and Manipulate grant GetImmobile.
            FireTrigger(PlayerTrigger.GetImmobile);
        }
        #endregion

        #region 角色DOT接口
        protected override void UpdateDOTBuffer(int type, float dmg)
        {
            // Types 0 and 2 take health directly and skip the shields. Type 1 first forces Idle,
            // then takes health. Type 3 goes through TakeDamage with the shown arguments. Any
            // other type does nothing.
            switch (type)
            {
                case 0:
                    ChangeHealth(-dmg);
                    break;
                case 1:

                    StopBehavior();
                    ChangeHealth(-dmg);

                    break;
                case 2:

                    ChangeHealth(-dmg);

                    break;
                case 3:

                    TakeDamage(0, 0, dmg, 6);

                    break;
            }
        }
        #endregion

        #region 角色状态接口

        /// <summary>
        /// 角色与魔法盾元素属性相同的情况下不会被魔法盾抵御
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected override bool CheckElementImmune(int element)
        {
            // An attack that matches the magic shield's element counts as immune.
            return element == dynamicData.GetMagicShieldElement();
        }

        protected override void ChangeMagicShield(float value)
        {
            // Positive values restore the shield. Zero or negative values reduce it by their
            // magnitude, so -5 reduces it by 5.
            if (value > 0)
            {
                dynamicData.PlayerRestoreMagicShield(value);
            }
            else
            {
                dynamicData.PlayerReduceMagicShield(-value);
            }
        }

        protected override void ChangePhysicShield(float value)
        {
            if (value > 0)
            {
                dynamicData.PlayerRestorePhysicShield(value);
            }
            else
            {
                dynamicData.PlayerReducePhysicShield(-value);
            }
        }

        protected override void ChangeHealth(float value)
        {
            if (value > 0)
            {
                dynamicData.PlayerRestoreHealth(value);
            }
            else
            {
                dynamicData.PlayerDamageHealth(-value);
            }
        }

        protected override float MagicDamageMultiplier(int element, float dmg)
        {
            float res = dynamicData.GetPlayerMagicResist();
            // Resistance reduces damage hyperbolically. A resistance of 0 keeps full damage and 10
            // halves it.
            float percentage = 1 / (0.1f * res + 1);
            return percentage * dmg;
        }

        protected override void ApplyMagicDamage(int element, float dmg, int source)
        {
            // While the magic shield holds, only the shield absorbs damage. The element relation
            // halves the damage at -1, doubles it at 1 and leaves it unchanged otherwise. For
            // example, 20 damage with resistance 10 becomes 10, and relation 1 makes it a 20-point
            // shield loss.
            if (CheckMagicShield())
            {
                int shieldElement = dynamicData.GetMagicShieldElement();
                int relation = GameSystem.Instance.persistData.GetElementRelation(shieldElement, element);
                float fixDMG = MagicDamageMultiplier(element, dmg);

                if (relation != -1)
                {
                    if (relation == 1)
                    {
                        fixDMG *= 2;
                    }
                }
                else
                {
                    fixDMG /= 2;
                }

                ChangeMagicShield(-fixDMG);
                UpdateMagicShield();
            }
            else
            {
                float fixDMG = MagicDamageMultiplier(element, dmg);
                // Without a shield, the reduced damage goes to health and a damage number is
                // dispatched.
                ChangeHealth(-fixDMG);
                DispatchDamageInfo(element, fixDMG);
            }
        }

        protected override float PhysicDamageMultiplier(float dmg)
        {
            float res = dynamicData.GetPlayerPhysicResist();
            float percentage = 1 / (0.1f * res + 1);
            return percentage * dmg;
        }

        protected override void ApplyPhysicDamage(float dmg, int source)
        {
            if (CheckPhysicShield())
            {
                float fixDMG = PhysicDamageMultiplier(dmg);
                // The physical shield takes 80 percent of the resistance-reduced damage. 50 damage
                // at resistance 0 costs the shield 40.
                fixDMG *= 0.8f;
                ChangePhysicShield(-fixDMG);
            }
            else
            {
                float fixDMG = PhysicDamageMultiplier(dmg);
                ChangeHealth(-fixDMG);
                // Physical damage to health is dispatched with element 0.
                DispatchDamageInfo(0, fixDMG);
            }
        }

        public override void InstantKill(GameObject src, string info)
        {
            DispatchCommonInfo(info);
            // Shows the caller's text and fires BeKill, so it has no effect during Dodge, where
            // that trigger is not granted.
            FireTrigger(PlayerTrigger.BeKill);
        }

        public override void ImposeForce(Vector2 dir, float force)
        {
            // The force is stored before the trigger fires because EnterManipulate reads these
            // fields. Only Idle, Move and Immobile grant GetManipulate.
            imposeForceDir = dir;
            imposeForceValue = force;

            FireTrigger(PlayerTrigger.GetManipulate);
        }

        public override bool CheckPhysicShield()
        {
            // Both shield checks read dynamicData, so the shields are shared with whatever else
            // reads that data.
            return dynamicData.PlayerHasPhysicShield();
        }

        public override bool CheckMagicShield()
        {
            return dynamicData.PlayerHasMagicShield();
        }
        #endregion
        #endregion
    }
