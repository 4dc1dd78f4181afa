/*
 * Shows a single stage notice line. It appears on a StageShowNotice broadcast and hides on
 * StageHideNotice or when its fade time runs out. Broadcasts are only queued; OnUpdate applies at
 * most one queued operation per frame and then advances the fade timer. A new show while the panel
 * is visible replaces the text and restarts the countdown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using SeldaDex.Basics;
using SeldaDex.Services.Broadcast;

/// <summary>
/// 游戏提示地图面板
/// </summary>
public class GameNoticePanel : BaseView
{
    /// <summary>
    /// 对象标识符
    /// </summary>
    public const string OBJECT_IDENTIFIER = "GameNoticePanel";

    /// <summary>
    /// 操作结构
    /// </summary>
    public struct NoticeOperate
    {
        /// <summary>
        /// A hide operation carries an empty string and a zero fade time, and OnHideNotice does not
        /// read either.
        /// </summary>
        public bool isShow;
        public string contentStr;
        public float fadeTime;

        public NoticeOperate(string str, float fade, bool show = true)
        {
            isShow = show;
            contentStr = str;
            fadeTime = fade;
        }
    }

    Text noticeText;

    /// <summary>
    /// Filled by ReceiveBroadcast and drained one entry per OnUpdate, so several broadcasts in one
    /// frame take effect in order over the following frames.
    /// </summary>
    Queue<NoticeOperate> opQueue;
    CommonTimer fadeTimer;

    string contentStr;

    /// <summary>
    /// 装载成员
    /// </summary>
    protected override void LoadMembers()
    {
        base.LoadMembers();

        opQueue = new Queue<NoticeOperate>();
        // Starts with zero total time, so nothing hides automatically until a show sets a fade
        // time.
        fadeTimer = new CommonTimer(0f, false);
    }

    /// <summary>
    /// 加载视图
    /// </summary>
    protected override void LoadViews()
    {
        base.LoadViews();

        noticeText = FindComponent<Text>("NoticeText/Text");
    }

    /// <summary>
    /// 装载后操作
    /// </summary>
    protected override void PostLoad()
    {
        base.PostLoad();

        BroadcastFilter filter = new BroadcastFilter("StageOperate");
        RegisterBroadcastReceiver(filter, ReceiveBroadcast);

        // The panel starts hidden; the first show brings it in.
        HideView(true);
    }

    /// <summary>
    /// 更新视图
    /// </summary>
    public override void UpdateViews()
    {
        base.UpdateViews();

        // Re-applies the stored text, which OnShowNotice also writes directly.
        noticeText.text = contentStr;
    }

    /// <summary>
    /// 刷新
    /// </summary>
    protected override void OnUpdate()
    {
        base.OnUpdate();

        if (opQueue.Count > 0)
        {
            NoticeOperate op = opQueue.Dequeue();
            if (op.isShow)
            {
                OnShowNotice(op);
            }
            else
            {
                OnHideNotice();
            }
        }

        if (isVisible && !IsAnimating)
        {
            // A fade time of 0 turns the countdown off, so the notice stays up until a hide
            // request arrives. The timer only advances while the panel is visible and not
            // animating. A 3-second notice therefore stays about 3 seconds after its show
            // animation ends.
            if (fadeTimer.GetTotalTime() > 0f)
            {
                fadeTimer.UpdateTimer(activeDeltaTime);
                if (fadeTimer.Done)
                {
                    OnHideNotice();
                }
            }
        }
    }

    /// <summary>
    /// 显示提示
    /// </summary>
    void OnShowNotice(NoticeOperate op)
    {
        contentStr = op.contentStr;
        // Written straight to the Text so the new content shows without waiting for UpdateViews.
        noticeText.text = contentStr;

        //避免首次出现过快
        if (!isVisible)
        {
            ShowView();
        }

        //变更淡出时间
        fadeTimer.ChangeTotalTime(op.fadeTime);
        // Reset after the total is changed, so the countdown starts from zero for the new
        // duration.
        fadeTimer.ResetTimer();
    }

    /// <summary>
    /// 隐藏提示
    /// </summary>
    void OnHideNotice()
    {
        // A hide that arrives during the show fade fades the panel out from where it is.
        if (isVisible)
        {
            HideView();
        }
    }

    /// <summary>
    /// 接收广播
    /// </summary>
    void ReceiveBroadcast(BroadcastInformation msg)
    {
        if (msg.BroadcastAction == "StageOperate")
        {
            if (msg.BroadcastContent == "StageShowNotice")
            {
                string str = msg.GetStringExtra("NoticeContent");
                float time = msg.GetFloatExtra("NoticeFadeTime");
                opQueue.Enqueue(new NoticeOperate(str, time, true));
            }
            else if (msg.BroadcastContent == "StageHideNotice")
            {
                opQueue.Enqueue(new NoticeOperate(string.Empty, 0f, false));
            }
        }
    }
}
