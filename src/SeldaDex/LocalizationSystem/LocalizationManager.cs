using System.Collections.Generic;
using Newtonsoft.Json;
using SeldaDex.StreamAssetsManagement;
using UnityEngine;

namespace SeldaDex.LocalizationSystem
{
    /// <summary>
    /// Keeps the registered texts showing their identifiers' content from the current
    /// LocalizationData layer, read from "Localization/&lt;tag&gt;.json" in streaming assets
    /// (a plain identifier → text object).
    /// </summary>
    public class LocalizationManager : MonoBehaviour
    {
        /// <summary>
        /// The layer loaded at start.
        /// </summary>
        private const string DEFAULT_LOCALIZATION = "zh-CN";

        /// <summary>
        /// The manager of the running game, set in Awake.
        /// </summary>
        public static LocalizationManager instance;

        private readonly HashSet<LocalizationText> registeredTexts = new HashSet<LocalizationText>();
        private LocalizationData currentLayer;

        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            // Streaming assets are initialized by the startup code before this first Start.
            // Texts that registered earlier get their content now.
            currentLayer = new LocalizationData(DEFAULT_LOCALIZATION);
            string json = BetterStreamingAssets.ReadAllText("Localization/" + DEFAULT_LOCALIZATION + ".json");
            currentLayer.locContent = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
            foreach (LocalizationText text in registeredTexts)
            {
                ShowContent(text);
            }
        }

        /// <summary>
        /// Adds the text and shows its identifier's content.
        /// </summary>
        public void RegisterText(LocalizationText text)
        {
            registeredTexts.Add(text);
            ShowContent(text);
        }

        /// <summary>
        /// Removes the text; a layer loaded later no longer reaches it.
        /// </summary>
        public void UnregisterText(LocalizationText text)
        {
            registeredTexts.Remove(text);
        }

        private void ShowContent(LocalizationText text)
        {
            // A text registered before the first layer is loaded gets its content with the layer.
            if (currentLayer != null && currentLayer.locContent.TryGetValue(text.textIdentifier, out string content))
            {
                text.text = content;
            }
        }
    }
}
