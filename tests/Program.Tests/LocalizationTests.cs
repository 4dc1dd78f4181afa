using SeldaDex.LocalizationSystem;
using SeldaDex.StreamAssetsManagement;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// LocalizationText with the LocalizationManager and the shipped zh-CN layer (issue 2).
/// </summary>
public class LocalizationTests
{
    [Fact]
    public void TextShowsItsContentOnStartAndIsDroppedOnDestroy()
    {
        EngineLoop.Reset();
        BetterStreamingAssets.Initialize();
        LocalizationManager manager = new GameObject("LocalizationManager").AddComponent<LocalizationManager>();
        GameObject label = new GameObject("Label", typeof(Text));
        LocalizationText text = label.AddComponent<LocalizationText>();
        EngineLoop.Step();
        Assert.Equal("默认", text.text);

        Object.Destroy(label);
        EngineLoop.Step();
        text.text = "gone";
        manager.LoadLayer("zh-CN");
        Assert.Equal("gone", text.text);
    }
}
