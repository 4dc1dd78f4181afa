/*
 * Keeps the player HUD's health, mana and two shield bars in step with the game's dynamic data.
 * The bars are looked up by child path in LoadViews, and PostLoad subscribes to "StatusChange"
 * broadcasts. UpdatePlayerStatusBars then runs on every update while
 * GameSystem.Instance.isGameExecute is set, and once more whenever a matching broadcast arrives,
 * so the bars also refresh while execution is stopped. Besides the fill value, the health bar
 * swaps its sprite by health band.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using SeldaDex.Utils;
using SeldaDex.Basics;
using SeldaDex.Services.Broadcast;
using SeldaDex.Services.Events;
using SeldaDex.Views;

/// <summary>
/// 玩家状态面板，显示玩家的头像与相关状态条
/// </summary>
public class PlayerStatusPanel : BaseView
{
    #region 加载
    /// <summary>
    /// The icon and its text are fetched here, but nothing else in this class writes to them.
    /// </summary>
    private Image playerStatusIcon;
    private Text playerStatusText;

    /// <summary>
    /// All four bars are assigned once in LoadViews and are read on every refresh, so a wrong child
    /// path would make each refresh fail.
    /// </summary>
    private UIValueBar healthBar;
    private UIValueBar manaBar;
    private UIValueBar physicBar;
    private UIValueBar magicBar;

    protected override void LoadViews()
    {
        playerStatusIcon = FindComponent<Image>("StatusIcon");
        playerStatusText = FindComponent<Text>("StatusIcon/Text");
        healthBar = FindComponent<UIValueBar>("BarArea/HealthBar");
        manaBar = FindComponent<UIValueBar>("BarArea/ManaBar");
        physicBar = FindComponent<UIValueBar>("BarArea/PhyShield");
        magicBar = FindComponent<UIValueBar>("BarArea/MagShield");
    }

    protected override void PostLoad()
    {
        var filter = new BroadcastFilter("StatusChange");
        RegisterBroadcastReceiver(filter, ReceiveBroadcast);
    }
    #endregion

    protected override void OnUpdate()
    {
        if (GameSystem.Instance.isGameExecute)
        {
            UpdatePlayerStatusBars();
        }
    }

    private void UpdatePlayerStatusBars()
    {
        DynamicDataService dynamicData = GameSystem.Instance.dynamicData;

        float healthPercentage = dynamicData.GetPlayerHealthPercentage();
        healthBar.ChangeValue(healthPercentage);

        string sprite_identifier = "DynamicUISprite";
        string icon_identifier;

        // The health bands are checked from the top down: 0.8 or more uses bar_HP_1, 0.35 up to
        // 0.8 uses bar_HP_2, and anything lower uses bar_HP_3. For example, 0.5 fails the first
        // test, passes the second and gets bar_HP_2.
        if (healthPercentage >= 0.8f)
        {
            icon_identifier = "bar_HP_1";
            healthBar.ChangeSprite(GameSystem.Instance.atlasService.GetSprite(sprite_identifier, icon_identifier));
        }else if(healthPercentage >= 0.35f)
        {
            icon_identifier = "bar_HP_2";
            healthBar.ChangeSprite(GameSystem.Instance.atlasService.GetSprite(sprite_identifier, icon_identifier));
        }
        else
        {
            icon_identifier = "bar_HP_3";
            healthBar.ChangeSprite(GameSystem.Instance.atlasService.GetSprite(sprite_identifier, icon_identifier));
        }

        manaBar.ChangeValue(dynamicData.GetPlayerManaPercentage());
        physicBar.ChangeValue(dynamicData.GetPhysicShieldPercentage());
        magicBar.ChangeValue(dynamicData.GetMagicShieldPercentage());
    }

    private void ReceiveBroadcast(BroadcastInformation msg)
    {
        // The filter already limits delivery to "StatusChange", and this check repeats that test
        // before refreshing.
        if (msg.BroadcastAction == "StatusChange")
        {
            UpdatePlayerStatusBars();
        }
    }
}
