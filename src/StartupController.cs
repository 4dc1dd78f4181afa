/*
 * Shows the startup screen and boots the game: a two-second mask fade starts on wake, and OnStart
 * sets up game services, the Lua machine, bundles and audio volumes. When the fade ends, the menu
 * is queued behind the loading scene. One second later the fade is played back, and its end stops
 * the startup music and activates the loaded scene.
 */
using SeldaDex.Assets;
using SeldaDex.AudioManagement;
using SeldaDex.Components;
using SeldaDex.StreamAssetsManagement;
using SeldaDex.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using SeldaDex.Basics;

public class StartupController : BaseObject
{
    public Image sceneMask;

    private ImageFadeAnimation fadeAnimation;
    private AudioController bgmPlayer;

    protected override void OnAwake()
    {
        base.OnAwake();

        sceneMask.gameObject.SetActive(true);
        fadeAnimation = new ImageFadeAnimation(sceneMask);
        fadeAnimation.SetupDuration(2.0f);
        fadeAnimation.SetupAlpha(1.0f, 0.0f);
        fadeAnimation.Play(true, OnStartupShow);
    }

    protected override void OnStart()
    {
        base.OnStart();

        // GameSystem is initialized ahead of the asset calls below, which all go through its
        // assetService.
        GameSystem.Instance.Initialize();

        BetterStreamingAssets.Initialize();


        // Initialize lua machine.
        SeldaDex.Framework.CodeMachine.LuaMachine.Machine.LoadType("LuaFunctions", "functions");
        // The type and the preload line are registered before Initialize("Main") below, so both
        // are in place when Main starts.
        SeldaDex.Framework.CodeMachine.LuaMachine.Machine.AppendCustomPreloadCode("API = functions.instance");

        // Load assets mapping config.
        GameSystem.Instance.assetService.LoadAssetMappingInfoSync("AssetMap");

        // Load manifest file and basebundle from streaming assets.
        string manifestPath = Application.streamingAssetsPath + "/Android";
        GameSystem.Instance.assetService.LoadManifestLocal(manifestPath);
        string commonBundlePath = Application.streamingAssetsPath + "/basebundle.ab";
        GameSystem.Instance.assetService.LoadBundleLocal(commonBundlePath);

        SeldaDex.Framework.CodeMachine.LuaMachine.Machine.Initialize("Main");

        InitializeAudioVolume();
    }
    protected override void OnLazyLoad()
    {
        bgmPlayer = AudioManager.Instance.Play("GameBGM", "StartupMusic", Vector3.zero);
    }
    private void InitializeAudioVolume()
    {
        int musicGrade = GameSystem.Instance.gameConfigs.musicVolume;
        int effectGrade = GameSystem.Instance.gameConfigs.effectVolume;
        // Each volume grade is scaled by 0.25 before conversion, so grade 4 gives linear 1.0 and
        // grade 2 gives 0.5.
        float musicVolume = AudioUtils.LinearToDecibel(musicGrade * 0.25f);
        float effectVolume = AudioUtils.LinearToDecibel(effectGrade * 0.25f);
        AudioManager.Instance.SetupMusicVolume(musicVolume);
        AudioManager.Instance.SetupEffectVolume(effectVolume);
    }
    private void OnStartupShow()
    {
        GameSystem.Instance.PutSceneLoadExtra("ForwardScene", "MenuScene");
        SceneLoader.Instance.SwitchScene("LoadingScene");

        ExecuteDelay(1.0f, () =>
        {
            // Played with false after the one-second delay, the fade runs the other way before the
            // loaded scene is activated.
            fadeAnimation.Play(false, OnStartupHide, null);
        });
    }
    private void OnStartupHide()
    {
        bgmPlayer.Stop();
        SceneLoader.Instance.ActivateScene();
    }
}
