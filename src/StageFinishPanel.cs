/*
 * Shows a finish button once the current stage is done, and hands off to the stage clear window
 * when it is clicked. The panel hides itself right after loading. It becomes visible when a
 * "StageOperate" broadcast carries the content "StageFinish" while the panel is hidden and not
 * animating, which stops repeated broadcasts from showing it again. Clicking the button hides the
 * panel and requests the clear window under this view's tag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using SeldaDex.Utils;
using SeldaDex.Basics;
using SeldaDex.Services.Broadcast;
using SeldaDex.Sceneries;
using SeldaDex.Polygons;
using SeldaDex.Actors;

/// <summary>
/// 关卡完成面板，显示可切换至下一阶段
/// </summary>
public class StageFinishPanel : BaseView
{
    public const string OBJECT_IDENTIFIER = "StageFinishPanel";

    private Button finishButton;

    protected override void LoadViews()
    {
        base.LoadViews();
        this.finishButton = FindComponent<Button>("FinishButton");
        finishButton.SetupButtonListener(OnGameFinishClick);
    }

    protected override void PostLoad()
    {
        base.PostLoad();

        var filter = new BroadcastFilter("StageOperate");
        RegisterBroadcastReceiver(filter, ReceiveBroadcast);

        HideView(true);
    }

    private void OnGameFinishClick()
    {
        HideView(false);
        // The view's tag name is passed along, presumably so the clear window can refer back to
        // this panel.
        WindowUtils.RequestStageClearWindow(this.identifier.TagName);
    }

    private void ReceiveBroadcast(BroadcastInformation msg)
    {
        if(msg.BroadcastAction == "StageOperate" && msg.BroadcastContent == "StageFinish" && !isVisible && !IsAnimating)
        {
            ShowView(false);
        }
    }
}
