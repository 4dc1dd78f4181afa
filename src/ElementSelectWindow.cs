/*
 * Lists elements 0 to 5, leaving out one excluded index, marks the current choice, and hands the
 * clicked element's number back as SelectIndex before closing. BeforeWindowShow reads ExcludeIndex
 * and SelectIndex. BeforeUpdate rebuilds the item list from those values, and UpdateViews tells
 * the adapter to redraw.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SeldaDex.Widgets;
using SeldaDex.Views;
using SeldaDex.Basics;
using SeldaDex.Services.Events;

/// <summary>
/// 元素选择窗口
/// </summary>
public class ElementSelectWindow : ViewWindow
{
    /// <summary>
    /// 窗口标识符
    /// </summary>
    public const string WINDOW_IDENTIFIER = "ElementSelectWindow";

    /// <summary>
	/// 物品列表视图
	/// </summary>
    ComplexVerticalListView itemList;

    /// <summary>
    /// 列表适配器
    /// </summary>
    ArrowSelectListAdapter listAdapter;

    /// <summary>
    /// 物品列表
    /// </summary>
    List<BaseItemData> itemDataList;
	
    /// <summary>
    /// 被排除的元素
    /// </summary>
    int excludeIndex;

    /// <summary>
    /// 被选择的元素
    /// </summary>
    int selectIndex;

    ///////////////////////////////////////////////////////////////

    /// <summary>
    /// 装载前操作
    /// </summary>
    protected override void PreLoad()
    {
        base.PreLoad();

        itemDataList = new List<BaseItemData>();

        listAdapter = new ArrowSelectListAdapter();
    }

    /// <summary>
    /// 加载视图
    /// </summary>
    protected override void LoadViews()
    {
        base.LoadViews();

        itemList = FindComponent<ComplexVerticalListView>("ContentArea/ElementList");
    }

    /// <summary>
    /// 装载后操作
    /// </summary>
    protected override void PostLoad()
    {
        base.PostLoad();

        // The adapter receives this list object once; BeforeUpdate refills the same object in
        // place rather than replacing it.
        listAdapter.SetupData(itemDataList);
        listAdapter.OnClick(OnItemClick);

        itemList.SetAdapter(listAdapter);
    }

    /// <summary>
    /// 显示前操作
    /// </summary>
    protected override void BeforeWindowShow()
    {
        // Both values are read here and used by BeforeUpdate when it builds the entries.
        excludeIndex = ExcludeCallbackData<int>("ExcludeIndex");
        selectIndex = ExcludeCallbackData<int>("SelectIndex");
    }

    /// <summary>
    /// 刷新前操作
    /// </summary>
    protected override void BeforeUpdate()
    {
        // Rebuilt from the six indices 0 to 5, so ElementConfig.elementLongNameList needs at least
        // six names.
        itemDataList.Clear();

        //元素选择列表
        for (int i = 0; i <= 5; i++)
        {
            // With excludeIndex 2, the list holds elements 0, 1, 3, 4 and 5.
            if (i != excludeIndex)
            {
                BaseItemData itemData = new BaseItemData();
                itemData.number = i;
                itemData.identifier = i.ToString();
                itemData.title = ElementConfig.elementLongNameList[i];
                // Marks the entry that matches the incoming SelectIndex.
                itemData.isSelected = (i == selectIndex);

                itemDataList.Add(itemData);
            }
        }
    }

    /// <summary>
    /// 更新视图
    /// </summary>
    public override void UpdateViews()
    {
        listAdapter.NotifyDataChanged();
    }

    /// <summary>
    /// 选项项目单击
    /// </summary>
    void OnItemClick(int index)
    {
        // List position and element number differ after the excluded index: with 2 excluded,
        // clicking position 2 returns element 3.
        IncludeCallbackData("SelectIndex", itemDataList[index].number);

        DismissWindow();
    }
}
