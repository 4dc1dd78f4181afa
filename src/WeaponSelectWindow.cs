/*
 * Lists weapon choices in a selectable window. It leaves out one index passed in by the caller and
 * marks another as selected. When an item is clicked, it returns the chosen weapon number as
 * SelectIndex and closes.
 */
using System.Collections.Generic;
using SeldaDex.Services.Broadcast;
using SeldaDex.Views;
using SeldaDex.Widgets;
using UnityEngine;
using UnityEngine.UI;

public class WeaponSelectWindow : ViewWindow
{
    public const string WINDOW_IDENTIFIER = "WeaponSelectWindow";

    private ComplexVerticalListView itemList;
    private ArrowSelectListAdapter listAdapter;
    private List<BaseItemData> itemDataList;
    private int excludeIndex;
    private int selectIndex;

    protected override void PreLoad()
    {
        base.PreLoad();
        itemDataList = new List<BaseItemData>();
        listAdapter = new ArrowSelectListAdapter();
    }

    protected override void LoadViews()
    {
        base.LoadViews();
        itemList = FindComponent<ComplexVerticalListView>("ContentArea/WeaponList");
    }

    protected override void PostLoad()
    {
        base.PostLoad();
        listAdapter.SetupData(itemDataList);
        listAdapter.OnClick(OnItemClick);
        itemList.SetAdapter(listAdapter);
    }

    protected override void BeforeWindowShow()
    {
        // Both values are read from the caller's data each time the window is shown.
        excludeIndex = ExcludeCallbackData<int>("ExcludeIndex");
        selectIndex = ExcludeCallbackData<int>("SelectIndex");
    }

    protected override void BeforeUpdate()
    {
        itemDataList.Clear();
        // Weapon numbers 0 to 11 are listed except excludeIndex; with excludeIndex 3 the list
        // holds 11 items: 0, 1, 2, then 4 up to 11.
        for (int i = 0; i <= 11; i++)
        {
            if (i != excludeIndex)
            {
                var data = new BaseItemData();
                data.number = i;
                data.identifier = i.ToString();
                data.title = WeaponConfig.weaponNameList[i];
                data.isSelected = (i == selectIndex);
                itemDataList.Add(data);
            }
        }
    }

    public override void UpdateViews()
    {
        listAdapter.NotifyDataChanged();
    }

    private void OnItemClick(int index)
    {
        // List positions and weapon numbers differ after the excluded one: with 3 excluded,
        // clicking position 3 returns weapon 4.
        IncludeCallbackData("SelectIndex", itemDataList[index].number);
        DismissWindow();
    }
}
