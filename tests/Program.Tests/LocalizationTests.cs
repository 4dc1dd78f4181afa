using SeldaDex.LocalizationSystem;
using SeldaDex.StreamAssetsManagement;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// LocalizationText with the LocalizationManager and the shipped zh-CN layer.
/// </summary>
public class LocalizationTests
{
    [Fact]
    public void TextShowsItsContentOnStartAndIsDroppedOnDestroy()
    {
        EngineLoop.Reset();
        BetterStreamingAssets.Initialize();
        // The manager loads its layer in Start; held back so that a text registers and is destroyed first.
        LocalizationManager manager = new GameObject("LocalizationManager").AddComponent<LocalizationManager>();
        manager.enabled = false;
        GameObject gone = new GameObject("Gone", typeof(Text));
        LocalizationText goneText = gone.AddComponent<LocalizationText>();
        EngineLoop.Step();
        Object.Destroy(gone);
        EngineLoop.Step();

        manager.enabled = true;
        LocalizationText text = new GameObject("Label", typeof(Text)).AddComponent<LocalizationText>();
        EngineLoop.Step();
        Assert.Equal("默认", text.text);
        Assert.Equal("", goneText.text);
    }
}
