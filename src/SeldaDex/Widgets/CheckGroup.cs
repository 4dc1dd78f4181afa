using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SeldaDex.Widgets
{
    /// <summary>
    /// A row of Toggle children of which exactly one is on, such as a volume grade 0..4. The
    /// child order gives each toggle's index.
    /// </summary>
    public class CheckGroup : MonoBehaviour
    {
        /// <summary>
        /// Raised with the index of the toggle the player turned on.
        /// </summary>
        public event Action<int> OnGroupChange;

        private List<Toggle> toggles;

        /// <summary>
        /// Turns the toggle at index on or off without raising OnGroupChange; turning one on turns
        /// the others off.
        /// </summary>
        public void SetToggleSelected(int index, bool selected)
        {
            List<Toggle> list = GetToggles();
            if (selected)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    list[i].SetIsOnWithoutNotify(i == index);
                }
            }
            else
            {
                list[index].SetIsOnWithoutNotify(false);
            }
        }

        /// <summary>
        /// Collects the child toggles on first use, since the owner may call in before this
        /// component's own Awake.
        /// </summary>
        private List<Toggle> GetToggles()
        {
            if (toggles == null)
            {
                toggles = new List<Toggle>();
                for (int i = 0; i < transform.childCount; i++)
                {
                    int index = i;
                    Toggle toggle = transform.GetChild(i).GetComponent<Toggle>();
                    toggle.onValueChanged.AddListener(isOn => OnToggleChange(index, isOn));
                    toggles.Add(toggle);
                }
            }
            return toggles;
        }

        private void Awake()
        {
            GetToggles();
        }

        private void OnToggleChange(int index, bool isOn)
        {
            if (isOn)
            {
                SetToggleSelected(index, true);
                OnGroupChange?.Invoke(index);
            }
            else
            {
                // The toggle that is on cannot be switched off by itself; another one must be picked.
                toggles[index].SetIsOnWithoutNotify(true);
            }
        }
    }
}
