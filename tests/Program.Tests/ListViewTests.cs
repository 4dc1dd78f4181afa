/*
 * Exercises the recycling list and grid views, the layout-group based simple views, the element
 * select window and the notice panel. Each test builds scene objects under the names the views
 * look up, activates them and advances frames with EngineLoop. Every test begins with
 * EngineLoop.Reset because the world is static and would otherwise carry objects over. Row prefabs
 * are registered in AssetTable under the adapter's prefab path before any view is activated. The
 * recycling checks count children under SliderRootObject (drawn rows) and ObjectCacheRoot (parked
 * rows), so a row that moves between the two is told apart from a newly created one.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using SeldaDex.Basics;
using SeldaDex.Services.Broadcast;
using SeldaDex.Services.Events;
using SeldaDex.Views;
using SeldaDex.Widgets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The recycle lists and simple list views, and the window and broadcast rules they rest on.
/// </summary>
public class ListViewTests
{
    // An inactive list root holding a ScrollRect with a viewport of the given size and its content.
    private static GameObject BuildScroll(string name, float width, float height)
    {
        // The root stays inactive while the viewport and content are wired, so no component added
        // to it sets itself up before they exist; callers activate it after adding the view.
        GameObject root = new GameObject(name);
        root.SetActive(false);
        root.AddComponent<RectTransform>();
        RectTransform viewport = new GameObject("Viewport").AddComponent<RectTransform>();
        viewport.SetParent(root.transform);
        // The viewport size is the visible area the views measure, for example 200 high, which
        // holds four 50-high rows.
        viewport.sizeDelta = new Vector2(width, height);
        RectTransform content = new GameObject("Content").AddComponent<RectTransform>();
        // Content sits under the viewport, so the cache root the views create next to content is
        // found under content.parent.
        content.SetParent(viewport);
        ScrollRect scroll = root.AddComponent<ScrollRect>();
        scroll.viewport = viewport;
        scroll.content = content;
        return root;
    }

    // The ArrowSelectItem row prefab: a Button with a LayoutElement, a "Title" Text and an "Arrow".
    private static void PutRowPrefab(float height)
    {
        // The row prefab is built inactive so that the template itself never takes part in the
        // scene.
        GameObject row = new GameObject("ArrowSelectItem");
        row.SetActive(false);
        row.AddComponent<RectTransform>();
        row.AddComponent<Button>();
        // The complex views take each row's height from this preferredHeight; the first test later
        // raises it to 100 on the registered object.
        row.AddComponent<LayoutElement>().preferredHeight = height;
        // The names matter: Title is read by the Title helper, and Arrow is switched on only for
        // the selected row.
        new GameObject("Title").AddComponent<Text>().transform.SetParent(row.transform);
        new GameObject("Arrow").transform.SetParent(row.transform);
        AssetTable.Put(ArrowSelectListAdapter.ITEM_PREFAB_PATH, row);
    }

    private static List<BaseItemData> Rows(int count)
    {
        List<BaseItemData> rows = new List<BaseItemData>();
        for (int i = 0; i < count; i++)
        {
            // Each row's title carries its index, so an assertion on a title shows which data row
            // a recycled item now draws.
            rows.Add(new BaseItemData { number = i, identifier = i.ToString(), title = "row" + i });
        }
        return rows;
    }

    private static string Title(Transform item)
    {
        // Reads the label of a drawn item; it throws if the item has no Title child.
        return item.Find("Title").GetComponent<Text>().text;
    }

    /// <summary>
    /// Totals are conserved: the list ends with 7 + 9 = 6 + 10 = 16 items, and the grid ends with
    /// 10 + 10 = 12 + 8 = 20 items.
    /// </summary>
    [Theory]
    // 20 rows of 50 in a 200 high viewport: rows 0-5 fill it (one buffer row). Scrolled to 500,
    // rows 9-15 stay and 0-8 go to the cache; back at 0, rows 6-15 go to the cache.
    [InlineData(false, 6, 7, "row9", 9, 6, 10)]
    // Two columns: 10 rows of 50. Rows 0-5 (12 items) fill it; at 300 rows 5-9 stay (10 items).
    [InlineData(true, 12, 10, "row10", 10, 12, 8)]
    public void ComplexViewsRecycleRowsWhileScrollingAndRebuildOnDataChange(bool grid, int filled, int scrolledActive,
        string scrolledFirst, int scrolledCached, int backActive, int backCached)
    {
        EngineLoop.Reset();
        PutRowPrefab(50f);
        GameObject root = BuildScroll("ElementList", 300f, 200f);
        if (grid)
        {
            // Two columns pack the 20 rows into 10 rows of 50, so the content is 500 high and 300
            // is its lowest scroll position.
            root.AddComponent<ComplexVerticalGridView>().colCount = 2;
        }
        else
        {
            root.AddComponent<ComplexVerticalListView>();
        }
        root.SetActive(true);
        BaseComplexListView view = root.GetComponent<BaseComplexListView>();
        RectTransform content = root.GetComponent<ScrollRect>().content;
        // Starting at offset 0 makes the first layout begin at row 0.
        content.anchoredPosition = Vector2.zero;

        List<BaseItemData> rows = Rows(20);
        // Only row 1 is selected, so its Arrow is active and row 0's is not.
        rows[1].isSelected = true;
        int clicked = -1;
        ArrowSelectListAdapter adapter = new ArrowSelectListAdapter();
        adapter.SetupData(rows);
        // The click callback receives the data index of the clicked row, so the click on drawn
        // item 1 reports 1.
        adapter.OnClick(index => clicked = index);
        view.SetAdapter(adapter);
        // One frame after SetAdapter lets the view build its first rows.
        EngineLoop.Step();

        // Drawn rows live under SliderRootObject inside content; parked rows live under
        // ObjectCacheRoot, a sibling of content under the viewport.
        Transform slider = content.Find("SliderRootObject");
        Transform cache = content.parent.Find("ObjectCacheRoot");
        Assert.Equal(filled, slider.childCount);
        Assert.Equal("row0", Title(slider.GetChild(0)));
        Assert.True(slider.GetChild(1).Find("Arrow").gameObject.activeSelf);
        Assert.False(slider.GetChild(0).Find("Arrow").gameObject.activeSelf);
        slider.GetChild(1).GetComponent<Button>().onClick.Invoke();
        Assert.Equal(1, clicked);

        // At 500 the list's first visible row is 500 / 50 = 10; the grid uses 300 because its
        // content is only 500 high.
        content.anchoredPosition = new Vector2(0f, grid ? 300f : 500f);
        EngineLoop.Step();
        Assert.Equal(scrolledActive, slider.childCount);
        Assert.Equal(scrolledFirst, Title(slider.GetChild(0)));
        Assert.Equal(scrolledCached, cache.childCount);

        content.anchoredPosition = Vector2.zero;
        EngineLoop.Step();
        Assert.Equal(backActive, slider.childCount);
        Assert.Equal("row0", Title(slider.GetChild(0)));
        // Scrolling back reused cached items: nothing new was created.
        Assert.Equal(backCached, cache.childCount);
        // Drawn plus cached items stay the same after scrolling back, which shows the cached items
        // were reused.
        Assert.Equal(scrolledActive + scrolledCached, backActive + backCached);

        rows.Clear();
        rows.AddRange(Rows(3));
        rows[2].title = "changed";
        // NotifyDataChanged rebuilds at once: the asserts follow without a frame step and already
        // see 3 rows and the new title.
        adapter.NotifyDataChanged();
        Assert.Equal(3, slider.childCount);
        Assert.Equal("changed", Title(slider.GetChild(2)));

        // Rows grown to 100 while scrolled to 300: rows 2-6 are drawn from the new top row's offset.
        rows.Clear();
        rows.AddRange(Rows(20));
        adapter.NotifyDataChanged();
        content.anchoredPosition = new Vector2(0f, 300f);
        EngineLoop.Step();
        // The height change happens on the prefab after items exist, so only the next
        // NotifyDataChanged picks it up.
        Resources.Load<GameObject>(ArrowSelectListAdapter.ITEM_PREFAB_PATH).GetComponent<LayoutElement>().preferredHeight = 100f;
        adapter.NotifyDataChanged();
        // -200 is the top drawn row, row 2, times the new height of 100.
        Assert.Equal(-200f, ((RectTransform)slider).anchoredPosition.y);
        Assert.Equal(grid ? 10 : 5, slider.childCount);
    }

    /// <summary>
    /// Each case divides the scroll offset by item size plus spacing: 330 / 110 = 3; 260 / 130 = 2,
    /// times 4 columns = 8; 250 / 120 ≈ 2.08, so 2, times 4 rows = 8.
    /// </summary>
    [Theory]
    // Horizontal list: x = -330 with item width 100 and spacing 10 is item 3.
    [InlineData(typeof(SimpleHorizontalListView), -330f, 0f, 3)]
    // Vertical grid of 4 columns: y = 260 with item height 120 and spacing 10 is row 2, item 8.
    [InlineData(typeof(SimpleVerticalGridView), 0f, 260f, 8)]
    // Horizontal grid of 4 rows: x = -250 with item width 100 and spacing 20 is column 2, item 8.
    [InlineData(typeof(SimpleHorizontalGridView), -250f, 0f, 8)]
    public void SimpleViewsSetUpFromPrefabAndReportFirstVisibleItem(Type viewType, float x, float y, int first)
    {
        EngineLoop.Reset();
        GameObject prefab = new GameObject("Item");
        // The views read item width and height from this LayoutElement; BaseItem is required as
        // well, as the next test shows.
        LayoutElement layout = prefab.AddComponent<LayoutElement>();
        layout.preferredWidth = 100f;
        layout.preferredHeight = 120f;
        prefab.AddComponent<BaseItem>();
        GameObject root = BuildScroll("SimpleList", 500f, 400f);
        BaseSimpleListView view = (BaseSimpleListView)root.AddComponent(viewType);
        view.itemPrefab = prefab;
        // spacing is a float on the horizontal list and a Vector2 on the grids, so it is set by
        // reflection. The cast to object gives the conditional a common type.
        viewType.GetField("spacing").SetValue(view, viewType == typeof(SimpleHorizontalListView) ? 10f : (object)new Vector2(20f, 10f));
        // Activation runs the view's setup, which adds the layout group to content.
        root.SetActive(true);

        RectTransform content = root.GetComponent<ScrollRect>().content;
        // The list lays its items out with a HorizontalLayoutGroup and the grids with a
        // GridLayoutGroup.
        GridLayoutGroup grid = content.GetComponent<GridLayoutGroup>();
        if (grid == null)
        {
            Assert.NotNull(content.GetComponent<HorizontalLayoutGroup>());
        }
        else
        {
            // The fixed axis fills the viewport: (500 - 3 * 20) / 4 = 110 wide, or (400 - 3 * 10) / 4 = 92.5 high.
            Assert.Equal(viewType == typeof(SimpleVerticalGridView) ? new Vector2(110f, 120f) : new Vector2(100f, 92.5f), grid.cellSize);
        }
        // The list reads the anchored position, the grids the local position.
        if (grid == null)
        {
            content.anchoredPosition = new Vector2(x, y);
        }
        else
        {
            content.localPosition = new Vector3(x, y, 0f);
        }
        // GetCurrentPosition is the views' own (protected) report of the first visible item.
        Assert.Equal(first, viewType.GetMethod("GetCurrentPosition", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, null));
    }

    [Fact]
    public void SimpleViewLogsMissingPrefabAndThrowsForIncompletePrefab()
    {
        EngineLoop.Reset();
        GameObject noLayout = new GameObject("NoLayout");
        noLayout.AddComponent<BaseItem>();
        GameObject noItem = new GameObject("NoItem");
        noItem.AddComponent<LayoutElement>();
        // The first message ends with the root's name, which is why roots are named "List" plus
        // the index.
        string[] expected = { "No Item Prefab Set for List Object - List0", "Item need LayoutElement Component!", "Item need BaseItem Component!" };
        // The cases are no prefab, a prefab without LayoutElement, and a prefab without BaseItem.
        GameObject[] prefabs = { null, noLayout, noItem };

        for (int i = 0; i < prefabs.Length; i++)
        {
            GameObject root = BuildScroll("List" + i, 500f, 400f);
            root.AddComponent<SimpleHorizontalListView>().itemPrefab = prefabs[i];
            root.SetActive(true);

            // The two incomplete prefabs throw inside the view's setup, which the loop logs rather
            // than throws, so all three cases appear in Debug.Logs.
            Assert.Contains(Debug.Logs, log => log.Contains(expected[i]));
            // In every case setup stops before the layout group is added to content.
            Assert.Null(root.GetComponent<ScrollRect>().content.GetComponent<HorizontalLayoutGroup>());
        }
    }

    [Fact]
    public void ElementSelectWindowAnswersRequesterAfterHideWithPickedElement()
    {
        EngineLoop.Reset();
        PutRowPrefab(50f);
        // The window and its ContentArea/ElementList path are built inactive, so the window sets
        // up only once the whole hierarchy exists.
        GameObject window = new GameObject("ElementSelectWindow");
        window.SetActive(false);
        window.AddComponent<RectTransform>();
        GameObject area = new GameObject("ContentArea");
        area.transform.SetParent(window.transform);
        GameObject list = BuildScroll("ElementList", 300f, 400f);
        list.transform.SetParent(area.transform);
        list.AddComponent<ComplexVerticalListView>();
        list.SetActive(true);
        ElementSelectWindow view = window.AddComponent<ElementSelectWindow>();
        window.SetActive(true);
        EngineLoop.Step();
        // After its first frame the window starts hidden until a request arrives.
        Assert.False(view.isVisible);

        EventMessage answer = null;
        // The answer is delivered to the handler registered under the requester's name given in
        // RequestWindow.
        EventService.Instance.RegisterHandler("Requester", e => answer = e);
        WindowService.Instance.RequestWindow("ElementSelectWindow", "Requester",
            new Dictionary<string, object> { { "ExcludeIndex", 2 }, { "SelectIndex", 4 } });
        // Half a second covers the show animation.
        EngineLoop.Run(0.5f);
        Assert.True(view.isVisible && !view.IsAnimating);

        // Element 2 is left out, so element 4 is on row 3, marked selected.
        Transform slider = list.GetComponent<ScrollRect>().content.Find("SliderRootObject");
        // Five rows with one element left out means six elements; rows 0, 1, 3, 4, 5 after
        // skipping 2, so element 4 is on row 3.
        Assert.Equal(5, slider.childCount);
        Assert.True(slider.GetChild(3).Find("Arrow").gameObject.activeSelf);
        slider.GetChild(3).GetComponent<Button>().onClick.Invoke();
        Assert.True(view.IsAnimating);
        // The click starts the hide animation, but the answer is held until the hide finishes.
        Assert.Null(answer);

        EngineLoop.Run(0.5f);
        Assert.False(view.isVisible);
        Assert.Equal(EventType.WindowClose, answer.Type);
        Assert.Equal("CallbackWindow", answer.Content);
        Assert.Equal("ElementSelectWindow", answer.GetExtra<string>("WindowIdentifier"));
        // The answer carries the element index 4, not the row index 3.
        Assert.Equal(4, answer.GetExtra<int>("SelectIndex"));
    }

    [Fact]
    public void NoticePanelShowsOnlyFilteredBroadcastAndHidesInUnscaledTimeWhilePaused()
    {
        EngineLoop.Reset();
        GameObject panel = new GameObject("GameNoticePanel");
        panel.SetActive(false);
        panel.AddComponent<RectTransform>();
        GameObject box = new GameObject("NoticeText");
        box.transform.SetParent(panel.transform);
        Text text = new GameObject("Text").AddComponent<Text>();
        text.transform.SetParent(box.transform);
        GameNoticePanel view = panel.AddComponent<GameNoticePanel>();
        panel.SetActive(true);
        EngineLoop.Step();
        // With timeScale 0, the panel's show, wait and hide can only complete if they run on
        // unscaled time.
        Time.timeScale = 0f;

        // The type StatusChange is filtered out even though the content is the right one; only
        // StageOperate notices are shown.
        BroadcastInformation other = BroadcastInformation.CreateInformation("StatusChange", "StageShowNotice");
        other.PutStringExtra("NoticeContent", "ignored");
        BroadcastService.Instance.BroadcastInformation(other);
        EngineLoop.Step();
        Assert.False(view.isVisible);

        BroadcastInformation notice = BroadcastInformation.CreateInformation("StageOperate", "StageShowNotice");
        notice.PutStringExtra("NoticeContent", "hello");
        // NoticeFadeTime 1 makes the notice hide by itself; 1.5 s covers the wait and the hide
        // fade.
        notice.PutFloatExtra("NoticeFadeTime", 1f);
        BroadcastService.Instance.BroadcastInformation(notice);
        EngineLoop.Step();
        Assert.True(view.isVisible);
        Assert.Equal("hello", text.text);

        EngineLoop.Run(1.5f);
        Assert.False(view.isVisible);

        // A notice that arrives during the hide fade shows again.
        BroadcastService.Instance.BroadcastInformation(notice);
        EngineLoop.Step();
        // The loop stops on the first frame isVisible turns false, which is while the hide fade is
        // still running.
        while (view.isVisible)
        {
            EngineLoop.Step();
        }
        BroadcastService.Instance.BroadcastInformation(notice);
        EngineLoop.Run(0.5f);
        Assert.True(view.isVisible);

        // A hide that arrives during the show fade of a notice that never fades still hides it.
        BroadcastInformation hide = BroadcastInformation.CreateInformation("StageOperate", "StageHideNotice");
        BroadcastService.Instance.BroadcastInformation(hide);
        EngineLoop.Run(0.5f);
        // Fade time 0 turns off the automatic hide, so only the hide broadcast sent in the same
        // frame can close this notice.
        notice.PutFloatExtra("NoticeFadeTime", 0f);
        BroadcastService.Instance.BroadcastInformation(notice);
        BroadcastService.Instance.BroadcastInformation(hide);
        EngineLoop.Run(0.5f);
        Assert.False(view.isVisible);
    }
}
