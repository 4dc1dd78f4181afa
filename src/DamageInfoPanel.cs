/*
 * Keeps one floating-text launcher over each character near the player and routes stage text
 * broadcasts into those launchers. Each frame, OnUpdate measures every enemy and dummy against the
 * player. It takes a launcher from PickLauncher for a target that comes within 12 units and
 * returns it through CacheLauncher when the target leaves. It then projects each tracked target
 * from the game camera into this view's rect. A LauncherInfo moves between launcherCollection,
 * which maps an id to its active launcher, and launcherQueue, which holds hidden launchers for
 * reuse. The player's own launcher is added once the map-shown broadcast arrives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SeldaDex;
using SeldaDex.Basics;
using SeldaDex.Services.Broadcast;
using SeldaDex.Services;

/// <summary>
/// 伤害信息面板
/// </summary>
public class DamageInfoPanel : BaseView
{
    /// <summary>
    /// 对象标识符
    /// </summary>
    public const string OBJECT_IDENTIFIER = "DamageInfoPanel";
	
	/// <summary>
    /// 发射器信息类型
    /// </summary>
    public class LauncherInfo
    {
        /// <summary>
        /// 对象ID
        /// </summary>
        public int instanceID;

        /// <summary>
        /// 跟随目标（显示变换组件）
        /// </summary>
        public Transform followTarget;

        /// <summary>
        /// 信息发射器
        /// </summary>
        public InfoLauncher launcher;

        /// <summary>
        /// 构造函数
        /// </summary>
        public LauncherInfo(int id, InfoLauncher launcher)
        {
            // Only the id and launcher are set here; callers assign followTarget right after
            // PickLauncher. Because one LauncherInfo is reused for different characters,
            // instanceID and followTarget are overwritten on every reuse.
            instanceID = id;
            this.launcher = launcher;
        }
    }

    /// <summary>
    /// UI视图摄像机
    /// </summary>
    public Camera UICamera;

    /// <summary>
    /// 游戏世界摄像机
    /// </summary>
    public Camera GameCamera;

    /// <summary>
    /// Source of the player, enemy and dummy objects, looked up in PostLoad. OnUpdate null-checks
    /// it, so until it is found the panel tracks nothing.
    /// </summary>
    StageCharacterManager characterManager;

    /// <summary>
    /// Launchers in use, keyed by the id of the character they follow; text broadcasts must carry
    /// this same id to reach a launcher.
    /// </summary>
    Dictionary<int, LauncherInfo>   launcherCollection;
    /// <summary>
    /// Hidden launchers kept for reuse; PickLauncher drains this queue before instantiating a new
    /// prefab.
    /// </summary>
    Queue<LauncherInfo>             launcherQueue;

    ResourceURI launcherRes;

    /// <summary>
    /// 装载成员
    /// </summary>
    protected override void LoadMembers()
    {
        base.LoadMembers();

        // Prefab that PickLauncher instantiates whenever the reuse queue is empty.
        launcherRes = new ResourceURI("Prefabs/UIComponents/InfoLauncher", ResourceType.Build_in);

        launcherCollection = new Dictionary<int, LauncherInfo>();
        launcherQueue = new Queue<LauncherInfo>();
    }

    /// <summary>
    /// 装载后操作
    /// </summary>
    protected override void PostLoad()
    {
        base.PostLoad();

        characterManager = ObjectManagement.FindComponent<StageCharacterManager>("StageCharacterManager", "StageScene");

        // Covers both actions that ReceiveBroadcast handles: map operations, used to register the
        // player, and text display requests.
        BroadcastFilter filter = new BroadcastFilter("StageMapOperate", "StageInfoTextShow");
        RegisterBroadcastReceiver(filter, ReceiveBroadcast);
    }

    /// <summary>
    /// 刷新操作
    /// </summary>
    protected override void OnUpdate()
    {
        base.OnUpdate();

        // Without a manager or a player there is nothing to measure against, so neither tracking
        // nor repositioning happens that frame.
        if (characterManager != null && characterManager.PlayerCharacter != null)
        {
            GameObject playerObj = characterManager.PlayerCharacter;

            foreach (int enemyIdentifier in characterManager.enemyIdentifiers)
            {
                GameObject enemyObj = characterManager.GetEnemyCharacter(enemyIdentifier);

                if (enemyObj != null)
                {
                    // Assigning a Vector3 difference to a Vector2 drops z, so range is measured in
                    // the x-y plane. For example, an offset of (9, 8) has length about 12.04,
                    // which is not below 12, so that enemy's launcher goes back to the queue.
                    Vector2 position = enemyObj.transform.position - playerObj.transform.position;

                    //当前可视范围
                    if (position.magnitude < 12)
                    {
                        //识别记录
                        if (!launcherCollection.ContainsKey(enemyIdentifier))
                        {
                            // PickLauncher registers the id in launcherCollection, so the
                            // ContainsKey check above stops a second launcher being taken on later
                            // frames.
                            PickLauncher(enemyIdentifier).followTarget = enemyObj.transform;
                        }
                    }
                    else
                    {
                        //移除记录
                        if (launcherCollection.ContainsKey(enemyIdentifier))
                        {
                            // Out of range: the launcher's pending and visible texts are cleared
                            // and it returns to the queue.
                            CacheLauncher(enemyIdentifier);
                        }
                    }
                }
            }

            // Dummies follow the same range rules as enemies and are tracked in the same id-keyed
            // collection.
            foreach (int dummyIdentifier in characterManager.dummyIdentifiers)
            {
                GameObject dummyObj = characterManager.GetDummyCharacter(dummyIdentifier);

                if (dummyObj != null)
                {
                    Vector2 position = dummyObj.transform.position - playerObj.transform.position;

                    //当前可视范围
                    if (position.magnitude < 12)
                    {
                        //识别记录
                        if (!launcherCollection.ContainsKey(dummyIdentifier))
                        {
                            PickLauncher(dummyIdentifier).followTarget = dummyObj.transform;
                        }
                    }
                    else
                    {
                        //移除记录
                        if (launcherCollection.ContainsKey(dummyIdentifier))
                        {
                            CacheLauncher(dummyIdentifier);
                        }
                    }
                }
            }

            // Runs over every tracked launcher, including the player's, which the range checks
            // above never remove. Only values are read or changed here, so the dictionary is not
            // modified during the enumeration.
            foreach (int instID in launcherCollection.Keys)
            {
                LauncherInfo info = launcherCollection[instID];

                //跟随坐标
                Vector3 followPos = info.followTarget.position;
                // Anchors the text 0.75 world units above the target's pivot.
                followPos.y += 0.75f;

                Vector2 localPoint;
                // The world point becomes screen pixels through GameCamera, then local coordinates
                // of viewTransform through UICamera.
                Vector2 screenPoint = RectTransformUtility.WorldToScreenPoint(GameCamera, followPos);

                // When the conversion fails, the launcher keeps its previous anchored position for
                // this frame.
                if (RectTransformUtility.ScreenPointToLocalPointInRectangle(viewTransform, screenPoint, UICamera, out localPoint))
                {
                    info.launcher.SetupAnchoredPosition(localPoint);
                }
            }
        }
    }

    //注册玩家目标
    void RegisterPlayerLauncher()
    {
        if (characterManager != null && characterManager.PlayerCharacter != null)
        {
            // Keyed by the player's Unity instance id, so text broadcasts aimed at the player must
            // carry that id.
            PickLauncher(characterManager.PlayerCharacter.GetInstanceID()).followTarget = characterManager.PlayerCharacter.transform;
        }
    }

    /// <summary>
    /// 删除敌人对象
    /// </summary>
    public void DeleteEnemyObject(int id)
    {
        // Lets other code release an enemy's launcher at once instead of waiting for the range
        // check; an untracked id is ignored.
        if (launcherCollection.ContainsKey(id))
        {
            CacheLauncher(id);
        }
    }

    /// <summary>
    /// 删除道具对象
    /// </summary>
    public void DeleteDummyObject(int id)
    {
        // Same behaviour as DeleteEnemyObject, acting on the one shared collection.
        if (launcherCollection.ContainsKey(id))
        {
            CacheLauncher(id);
        }
    }

    /// <summary>
    /// 选择发射器
    /// </summary>
    LauncherInfo PickLauncher(int id)
    {
        LauncherInfo info;

        // 缓存中还有可以使用的发射器
        if (launcherQueue.Count > 0)
        {
            // CacheLauncher deactivated this launcher, so it is reactivated here; the positioning
            // loop in OnUpdate then places it.
            info = launcherQueue.Dequeue();
            info.instanceID = id;
            info.launcher.gameObject.SetActive(true);
        }
        else
        {
            GameObject launcherObj = GameSystem.CreateObject(launcherRes);
            // New launchers are parented to this panel and reset to its origin and unit scale.
            launcherObj.transform.SetParent(transform);
            launcherObj.transform.localPosition = Vector3.zero;
            launcherObj.transform.localScale = Vector3.one;
            info = new LauncherInfo(id, launcherObj.GetComponent<InfoLauncher>());
        }

        // Uses indexer assignment rather than Add, so an id that is already present has its entry
        // replaced instead of throwing.
        launcherCollection[id] = info;

        return info;
    }

    /// <summary>
    /// 缓存发射器
    /// </summary>
    void CacheLauncher(int id)
    {
        // The indexer throws for an unknown id; every caller shown checks ContainsKey first.
        LauncherInfo info = launcherCollection[id];

        if (info.launcher != null)
        {
            // ClearTextItems stops the launcher's running animations and returns its text items,
            // so no old text shows when the launcher is reused.
            info.launcher.GetComponent<InfoLauncher>().ClearTextItems();
            info.launcher.gameObject.SetActive(false);
        }

        // Removes by the stored instanceID, which PickLauncher set equal to the key.
        launcherCollection.Remove(info.instanceID);
        launcherQueue.Enqueue(info);
    }

    /// <summary>
    /// 显示一般性信息
    /// </summary>
    void ShowCommonInfo(int id, string content)
    {
        if (launcherCollection.ContainsKey(id))
        {
            // Common text is always gray.
            Color color = Color.gray;

            launcherCollection[id].launcher.ShowTextInfo(content, color);
        }
    }

    /// <summary>
    /// 显示伤害信息
    /// </summary>
    void ShowDamageInfo(int id, int type, string content)
    {
        if (launcherCollection.ContainsKey(id))
        {
            Color color = Color.black;
            // The damage type selects a color from persistData.elementColors; an unknown type
            // falls back to black.
            if (GameSystem.Instance.persistData.elementColors.ContainsKey(type))
            {
                color = GameSystem.Instance.persistData.elementColors[type];
            }

            launcherCollection[id].launcher.ShowTextInfo(content, color);
        }
    }

    /// <summary>
    /// 显示反应信息
    /// </summary>
    void ShowReactionInfo(int id, int type, string content)
    {
        if (launcherCollection.ContainsKey(id))
        {
            Color color = Color.black;
            // Reaction colors come from persistData.reactionColors, with black for an unknown
            // type.
            if (GameSystem.Instance.persistData.reactionColors.ContainsKey(type))
            {
                color = GameSystem.Instance.persistData.reactionColors[type];
            }

            launcherCollection[id].launcher.ShowTextInfo(content, color);
        }
    }

    /// <summary>
    /// 显示状态信息
    /// </summary>
    void ShowStatusInfo(int id, int type, string content)
    {
        if (launcherCollection.ContainsKey(id))
        {
            Color color = Color.black;
            // Status colors come from persistData.statusColors, with black for an unknown type.
            if (GameSystem.Instance.persistData.statusColors.ContainsKey(type))
            {
                color = GameSystem.Instance.persistData.statusColors[type];
            }

            launcherCollection[id].launcher.ShowTextInfo(content, color);
        }
    }

    /// <summary>
    /// 显示治疗信息
    /// </summary>
    void ShowHealInfo(int id, string content)
    {
        if (launcherCollection.ContainsKey(id))
        {
            // Heal text is always green.
            Color color = Color.green;

            launcherCollection[id].launcher.ShowTextInfo(content, color);
        }
    }

    /// <summary>
    /// 接受广播
    /// </summary>
    void ReceiveBroadcast(BroadcastInformation msg)
    {
        // Every text request names its target under the EnemyObjectID key, including heal and
        // common text. A Show method ignores any target that has no tracked launcher.
        if (msg.BroadcastAction == "StageInfoTextShow")
        {
            if (msg.BroadcastContent == "ShowCommonText")
            {
                int ID = msg.GetIntegerExtra("EnemyObjectID");		
                string content = msg.GetStringExtra("StageInfoText");
				
                ShowCommonInfo(ID, content);
            }
            else if (msg.BroadcastContent == "ShowDamageText")
            {
				int ID = msg.GetIntegerExtra("EnemyObjectID");	
                int damageType = msg.GetIntegerExtra("DamageType");				
                string content = msg.GetStringExtra("StageInfoText");
				
                ShowDamageInfo(ID, damageType, content);
            }
            else if (msg.BroadcastContent == "ShowReactionText")
            {
                int ID = msg.GetIntegerExtra("EnemyObjectID");					
                int reactionType = msg.GetIntegerExtra("ReactionType");	
                string content = msg.GetStringExtra("StageInfoText");
				
                ShowReactionInfo(ID, reactionType, content);
            }
            else if (msg.BroadcastContent == "ShowStatusText")
            {
                int ID = msg.GetIntegerExtra("EnemyObjectID");					
                int statusType = msg.GetIntegerExtra("StatusType");	
                string content = msg.GetStringExtra("StageInfoText");
				
                ShowStatusInfo(ID, statusType, content);
            }

            else if (msg.BroadcastContent == "ShowHealText")
            {
				int ID = msg.GetIntegerExtra("EnemyObjectID");	
                string content = msg.GetStringExtra("StageInfoText");
				
                ShowHealInfo(ID, content);
            }
        }
        else if (msg.BroadcastAction == "StageMapOperate")
        {
            // ExecuteNext defers RegisterPlayerLauncher instead of running it inside this
            // broadcast handler.
            if (msg.BroadcastContent == "StageMapShow")
            {
                // 地图显示之后，再注册玩家信息事件
                ExecuteNext(RegisterPlayerLauncher);
            }
        }
    }
}
