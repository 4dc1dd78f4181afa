/*
 * Plays the start-up scene frame by frame with a saved settings file. It checks the fade, the
 * set-up that start-up performs, and the hand-over through the loading scene to the menu. A second
 * fact checks the essence price of a full health refill on a fresh data service.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SeldaDex.Services;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The start-up scene and the player's refill rule, played as the engine would.
/// </summary>
public class StartupTests
{
    [Fact]
    public void StartupFadesInSetsUpAndGoesOnToTheMenuThroughTheLoadingScene()
    {
        EngineLoop.Reset();
        var loaded = new List<string>();
        SceneManager.sceneLoaded += (scene, mode) => loaded.Add(scene.name);
        AssetTable.Put("LoadingScene", (Action)(() => new GameObject("LoadingController").AddComponent<LoadingController>()));
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "StartupTests", Guid.NewGuid().ToString("N")));
        // Saved grades 2 and 1 become volumes 2 × 0.25 = 0.5 and 1 × 0.25 = 0.25, which are
        // checked below.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "GameSettings.json"), "{ \"inputType\": 2, \"musicVolume\": 2, \"effectVolume\": 1 }");
        GameObject flash = new GameObject("DodgeFlash");
        AssetTable.Put("DodgeFlash", flash);

        GameObject root = new GameObject("StartupController");
        // The controller is added while its object is inactive, so sceneMask is assigned before
        // the controller wakes.
        root.SetActive(false);
        GameObject maskObject = new GameObject("SceneMask");
        maskObject.transform.SetParent(root.transform);
        StartupController controller = root.AddComponent<StartupController>();
        controller.sceneMask = maskObject.AddComponent<Image>();
        root.SetActive(true);

        // The mask starts opaque, fades to half after 1 s, and is clear at about 2 s.
        EngineLoop.Step();
        Assert.Equal(1f, controller.sceneMask.color.a, 1);
        EngineLoop.Run(1f);
        Assert.Equal(0.5f, controller.sceneMask.color.a, 1);
        EngineLoop.Run(1.05f);
        Assert.Equal(0f, controller.sceneMask.color.a, 2);

        // Set up: the Lua entry script ran, the bundle asset loads through the asset map, the saved
        // grades reached the channels as quarter steps.
        Assert.Contains("Lua machine started", Debug.Logs);
        Assert.Same(flash, GameSystem.Instance.assetService.LoadAsset<GameObject>(new ResourceURI("DodgeFlash", ResourceType.Asset_Bundle)));
        AudioSource music = GameObject.Find("AudioManager").transform.Find("GameBGM").GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        Assert.EndsWith("StartupMusic", music.clip.name);
        Assert.Equal(0.5f, music.volume, 3);
        GameSystem.PlaySFX("DodgeFlash");
        Assert.Equal(0.25f, GameObject.Find("AudioManager").transform.Find("GameSFX").GetComponent<AudioSource>().volume, 3);
        Assert.Equal("MenuScene", GameSystem.Instance.GetSceneLoadExtra("ForwardScene"));

        // The loading scene waits for 1 s and the reverse fade, then goes on to the menu.
        EngineLoop.Run(2.9f);
        // Nothing loads 2.9 s later. After 0.2 s more, the music has stopped and LoadingScene and
        // then MenuScene have loaded.
        Assert.Empty(loaded);
        Assert.True(music.isPlaying);
        EngineLoop.Run(0.2f);
        Assert.False(music.isPlaying);
        Assert.Equal(new[] { "LoadingScene", "MenuScene" }, loaded);
        Assert.DoesNotContain(Debug.Logs, line => line.StartsWith("Exception:"));
    }

    [Fact]
    public void FullRefillCostsOneEssencePerTenPointsRoundedUp()
    {
        EngineLoop.Reset();
        DynamicDataService data = new DynamicDataService();
        // Full health costs nothing. A loss of 25 points needs ceil(25 / 10) = 3 essence, so with
        // no essence the check is negative, and with 3 essence it returns 3.
        Assert.Equal(0, data.CheckHealthRecoverEssence());
        data.PlayerDamageHealth(25f);
        Assert.True(data.CheckHealthRecoverEssence() < 0);
        data.ChangePlayerMagicEssence(3);
        Assert.Equal(3, data.CheckHealthRecoverEssence());
    }
}
