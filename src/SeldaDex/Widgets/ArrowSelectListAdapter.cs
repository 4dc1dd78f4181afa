using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SeldaDex.Basics;
using SeldaDex.Views;

namespace SeldaDex.Widgets
{
    /// <summary>
    /// Adapter for a list of BaseItemData rows of one kind, built from the ArrowSelectItem prefab:
    /// a Button whose "Title" Text shows the title and whose "Arrow" child marks the selected row.
    /// Clicking a row reports its row index.
    /// </summary>
    public class ArrowSelectListAdapter : BaseListAdapter
    {
        /// <summary>
        /// Resources path of the row prefab.
        /// </summary>
        public const string ITEM_PREFAB_PATH = "Prefabs/UIComponents/ArrowSelectItem";

        private readonly GameObject itemPrefab;
        // The owner's list, kept by reference so the owner can refill it
        private List<BaseItemData> dataList;
        private Action<int> clickListener;

        /// <summary>
        /// Loads the row prefab.
        /// </summary>
        public ArrowSelectListAdapter()
        {
            itemPrefab = Resources.Load<GameObject>(ITEM_PREFAB_PATH);
        }

        /// <summary>
        /// Uses the list itself as the data; refill it and call NotifyDataChanged to update.
        /// </summary>
        public void SetupData(List<BaseItemData> data)
        {
            dataList = data;
        }

        /// <summary>
        /// Sets the listener that receives the row index of a clicked row.
        /// </summary>
        public void OnClick(Action<int> listener)
        {
            clickListener = listener;
        }

        /// <summary>
        /// Number of rows.
        /// </summary>
        public override int GetCount()
        {
            return dataList.Count;
        }

        /// <summary>
        /// All rows share one type.
        /// </summary>
        public override int GetObjectType(int index)
        {
            return 0;
        }

        /// <summary>
        /// The prefab's preferred height.
        /// </summary>
        public override float GetObjectSize(int index)
        {
            return itemPrefab.GetComponent<LayoutElement>().preferredHeight;
        }

        /// <summary>
        /// Shows the row's title and selection on the reused or a new row object, and points its
        /// button at the row index.
        /// </summary>
        public override GameObject GetObject(GameObject reuse, int index)
        {
            GameObject itemObject = reuse != null ? reuse : UnityEngine.Object.Instantiate(itemPrefab);
            BaseItemData data = dataList[index];

            itemObject.transform.Find("Title").GetComponent<Text>().text = data.title;
            itemObject.transform.Find("Arrow").gameObject.SetActive(data.isSelected);

            Button button = itemObject.GetComponent<Button>();
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => clickListener(index));

            return itemObject;
        }
    }
}
