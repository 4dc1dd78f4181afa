/*
 * Animates short colored texts that pop up around one anchored point on the UI. ShowTextInfo only
 * queues a request. OnUpdate starts at most one text every 0.2 seconds, each in a coroutine that
 * pops the text in while it drifts up, holds it, fades it out and returns the Text object to a
 * reuse queue. ClearTextItems stops everything and returns every active item, so the launcher can
 * be hidden and reused.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using SeldaDex.Basics;
using SeldaDex.Services;
using SeldaDex.Utils;

/// <summary>
/// 文字信息发射器（在地图中显示文字信息）
/// </summary>
public class InfoLauncher : BaseObject
{
    /// <summary>
    /// 文本信息结构
    /// </summary>
    public class TextInfo
    {
        public string content;
        public Color color;

        /// <summary>
        /// 构造函数
        /// </summary>
        public TextInfo(string content, Color color)
        {
            this.content = content;
            this.color = color;
        }
    }

    RectTransform launcherTransform;

    /// <summary>
    /// Texts currently animating; ClearTextItems returns exactly these to the cache.
    /// </summary>
    List<Text> activeTextList;
    Queue<Text> cacheTextQueue;
    Queue<TextInfo> contentQueue;

    ResourceURI textRes;

    /// <summary>
    /// Gates how often queued texts start: at least 0.2 seconds apart.
    /// </summary>
    CommonTimer infoDelayTimer;

    WaitForSeconds displayDelay;

    /// <summary>
    /// 唤醒操作
    /// </summary>
    protected override void OnAwake()
    {
        base.OnAwake();

        launcherTransform = GetComponent<RectTransform>();

        infoDelayTimer = new CommonTimer(0.2f, false);

        textRes = new ResourceURI("Prefabs/UIComponents/InfoTextItem", ResourceType.Build_in);

        activeTextList = new List<Text>();
        cacheTextQueue = new Queue<Text>();
        contentQueue = new Queue<TextInfo>();

        displayDelay = new WaitForSeconds(0.2f);
    }

    /// <summary>
    /// 刷新函数
    /// </summary>
    protected override void OnUpdate()
    {
        infoDelayTimer.UpdateTimer(Time.deltaTime);
        // Several requests in one frame appear one after another. For example, three queued texts
        // start over about 0.4 seconds from the first.
        if (infoDelayTimer.Done && contentQueue.Count > 0)
        {
            TextInfo info = contentQueue.Dequeue();

            StartCoroutine(UpdateTextInfo(info.content, info.color));

            infoDelayTimer.ResetTimer();
        }
    }

    /// <summary>
    /// 设置锚定位置
    /// </summary>
    public void SetupAnchoredPosition(Vector2 pos)
    {
        launcherTransform.anchoredPosition = pos;
    }

    /// <summary>
    /// 显示文字信息
    /// </summary>
    public void ShowTextInfo(string content, Color color)
    {
        contentQueue.Enqueue(new TextInfo(content, color));
    }

    /// <summary>
    /// 更新文字信息
    /// </summary>
    IEnumerator UpdateTextInfo(string content, Color textColor)
    {
        // Text, color and position are all set here because the item may come from the cache with
        // a faded-out color and an old offset.
        Text itemText = PickTextItem();
        itemText.text = content;
        itemText.color = textColor;
        itemText.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

        // The scale pop and rise take about a third of a second, the hold 0.2 seconds and the fade
        // about a tenth, so each text lasts roughly 0.63 seconds.
        yield return UpdateTextScale(itemText);

        yield return displayDelay;

        yield return UpdateTextFade(itemText);
    }

    /// <summary>
    /// 更新Scale
    /// </summary>
    IEnumerator UpdateTextScale(Text text)
    {
        float scaleTimer = 0f;
        Vector3 startScale = Vector3.zero;
        // Scale goes from 0 to 1.4 over the first 80% of the phase, then settles to 1.
        Vector3 middleScale = Vector3.one * 1.4f;
        Vector3 finishScale = Vector3.one;

        float moveTimer = 0f;
        Vector2 startPosition = Vector2.zero;
        // Gives each text a random horizontal offset within the bounds 20 and -20.
        startPosition.x = NumberUtils.RandomFloat(20, -20);
        Vector2 finishPosition = startPosition;
        finishPosition.y += 30;

        while (scaleTimer < 1f)
        {
            // Advancing by 3 × deltaTime makes the phase last about a third of a second.
            scaleTimer += Time.deltaTime * 3f;
            if (scaleTimer <= 0.8f)
            {
                text.transform.localScale = Vector3.Lerp(startScale, middleScale, scaleTimer / 0.8f);
            }
            else
            {
                // Maps the range 0.8–1.0 onto a scale going from 1.4 down to 1; at 0.9 the scale
                // is 1.2. Vector3.Lerp clamps, so an overshoot past 1 lands exactly on 1.
                text.transform.localScale = Vector3.Lerp(middleScale, finishScale, (scaleTimer - 0.8f) / 0.2f);
            }

            // The text rises 30 units during the same first 80% of the phase and then stays where
            // it is.
            moveTimer += Time.deltaTime * 3f;
            if (moveTimer <= 0.8f)
            {
                text.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(startPosition, finishPosition, moveTimer / 0.8f);
            }

            yield return null;
        }
    }

    /// <summary>
    /// 更新移动
    /// </summary>
    IEnumerator UpdateTextMove(Text text)
    {
        float timer = 0f;
        Vector2 startPosition = Vector2.zero;
        startPosition.x = NumberUtils.RandomFloat(20, -20);
        Vector2 finishPosition = startPosition;
        finishPosition.y += 60;

        while (timer < 1f)
        {
            timer += Time.deltaTime * 2f;
            text.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(startPosition, finishPosition, timer);
            yield return null;
        }
    }

    /// <summary>
    /// 更新渐变
    /// </summary>
    IEnumerator UpdateTextFade(Text text)
    {
        float timer = 0f;
        Color originColor = text.color;
        while (timer < 1f)
        {
            // A rate of 10 fades the text to fully transparent in about 0.1 second.
            timer += Time.deltaTime * 10f;
            text.color = Color.Lerp(originColor, Color.clear, timer);
            yield return null;
        }

        // Only reached when the coroutine runs to completion; when it is stopped, ClearTextItems
        // does the caching instead.
        CacheTextItem(text);
    }

    /// <summary>
    /// 清空所有文本项目
    /// </summary>
    public void ClearTextItems()
    {
        // Coroutines are stopped first so that interrupted animations no longer touch items once
        // they are cached.
        StopAllCoroutines();

        contentQueue.Clear();

        // The count is captured first because each CacheTextItem call removes one entry from the
        // list.
        int   activeCount = activeTextList.Count;
        for (int i = 0; i < activeCount; i++)
        {
            CacheTextItem(activeTextList.GetLast());
        }
    }

    /// <summary>
    /// 选择状态项目
    /// </summary>
    Text PickTextItem()
    {
        Text textItem;

        if (cacheTextQueue.Count > 0)
        {
            textItem = cacheTextQueue.Dequeue();
            textItem.gameObject.SetActive(true);
        }
        else
        {
            GameObject textObj = GameSystem.CreateObject(textRes);

            // New items are parented under the launcher, so they move with it.
            textObj.transform.SetParent(transform);
            textObj.transform.localPosition = Vector3.zero;
            textObj.transform.localScale = Vector3.one;

            textItem = textObj.GetComponent<Text>();
        }

        //添加活动项目
        activeTextList.Add(textItem);

        return textItem;
    }

    /// <summary>
    /// 缓存状态项目
    /// </summary>
    void CacheTextItem(Text text)
    {
        // Hidden and queued; the next PickTextItem reactivates it.
        text.gameObject.SetActive(false);

        activeTextList.Remove(text);
        cacheTextQueue.Enqueue(text);
    }
}
