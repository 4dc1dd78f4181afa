using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using SeldaDex.Assets;
using SeldaDex.AudioManagement;
using SeldaDex.LocalizationSystem;
using SeldaDex.SceneManagement;
using SeldaDex.Services;
using SeldaDex.Services.Broadcast;
using SeldaDex.SignalSystem;
using UnityEngine;

/// <summary>
/// The game's services and settings, and the game-wide operations that screens call.
/// </summary>
public class GameSystem
{
    private const string CONFIG_FILE_NAME = "GameSettings.json";

    private static GameSystem instance;

    /// <summary>
    /// The one game system, created on first use; Initialize sets it up.
    /// </summary>
    public static GameSystem Instance
    {
        get { return instance ?? (instance = new GameSystem()); }
    }

    /// <summary>The broadcast service every screen listens on.</summary>
    public BroadcastService broadcastService;
    /// <summary>Data that stays the same for the whole game.</summary>
    public PersistDataService persistData;
    /// <summary>The player's numbers for the run.</summary>
    public DynamicDataService dynamicData;
    /// <summary>Loads prefabs from the asset bundles.</summary>
    public AssetService assetService;
    /// <summary>Sprites by atlas and name.</summary>
    public AtlasService atlasService;
    /// <summary>The current stage's map bounds.</summary>
    public MapService mapService;
    /// <summary>The saved settings.</summary>
    public GameConfigs gameConfigs;
    /// <summary>False while the game is paused.</summary>
    public bool isGameExecute;
    /// <summary>True once the player has lost.</summary>
    public bool isGameOver;

    private Dictionary<string, object> sceneLoadExtras;

    /// <summary>
    /// Creates the services, loads the settings and builds the persistent object that holds the
    /// signal, localization and input managers.
    /// </summary>
    public void Initialize()
    {
        broadcastService = BroadcastService.Instance;
        persistData = new PersistDataService();
        dynamicData = new DynamicDataService();
        assetService = new AssetService();
        atlasService = new AtlasService();
        mapService = new MapService();
        sceneLoadExtras = new Dictionary<string, object>();
        isGameExecute = true;
        isGameOver = false;

        string configPath = GetConfigPath();
        gameConfigs = File.Exists(configPath)
            ? JsonConvert.DeserializeObject<GameConfigs>(File.ReadAllText(configPath))
            : new GameConfigs();

        GameObject systemObject = new GameObject("GameSystem");
        Object.DontDestroyOnLoad(systemObject);
        systemObject.AddComponent<SignalManager>();
        systemObject.AddComponent<LocalizationManager>();
        systemObject.AddComponent<InputManager>();
    }

    #region Settings
    /// <summary>Changes the input type, an index into GlobalConfigs.GameInputTypeNameList.</summary>
    public void ChangeInputType(int index) { gameConfigs.inputType = index; }
    /// <summary>Changes the music volume grade, 0 to 4.</summary>
    public void ChangeMusicVolume(int grade) { gameConfigs.musicVolume = grade; }
    /// <summary>Changes the effect volume grade, 0 to 4.</summary>
    public void ChangeEffectVolume(int grade) { gameConfigs.effectVolume = grade; }

    /// <summary>
    /// Saves the settings to the settings file.
    /// </summary>
    public void UpdateGameConfiguration()
    {
        File.WriteAllText(GetConfigPath(), JsonConvert.SerializeObject(gameConfigs, Formatting.Indented));
    }

    /// <summary>
    /// True when the input type is the gamepad.
    /// </summary>
    public static bool IsCurrentGamePad()
    {
        return Instance.gameConfigs.inputType == InputManager.BaseInput.InputJoystick;
    }

    private static string GetConfigPath()
    {
        return Path.Combine(Application.persistentDataPath, CONFIG_FILE_NAME);
    }
    #endregion

    #region Scene load extras
    /// <summary>Hands a value to the next scene, e.g. "ForwardScene" for the loading scene.</summary>
    public void PutSceneLoadExtra(string key, object value) { sceneLoadExtras[key] = value; }
    /// <summary>A value handed to this scene, or null.</summary>
    public object GetSceneLoadExtra(string key) { return sceneLoadExtras.GetValueOrDefault(key); }
    /// <summary>Drops every handed value.</summary>
    public void ClearSceneLoadExtra() { sceneLoadExtras.Clear(); }
    #endregion

    #region Game flow
    /// <summary>Starts a new game from the menu.</summary>
    public static void StartGame() { SendSystemOperate("GameStart"); }
    /// <summary>Starts the guide stage from the menu.</summary>
    public static void StartGuide() { SendSystemOperate("GuideStart"); }
    /// <summary>Quits the application from the menu.</summary>
    public static void QuitApplication() { SendSystemOperate("ApplicationQuit"); }
    /// <summary>Leaves the game for the menu.</summary>
    public static void ExitGame() { SendSystemOperate("GameExit"); }

    /// <summary>
    /// Stops the game: nothing executes and scaled time stands still.
    /// </summary>
    public static void PauseGame()
    {
        Instance.isGameExecute = false;
        Time.timeScale = 0f;
    }

    /// <summary>
    /// Undoes PauseGame.
    /// </summary>
    public static void ResumeGame()
    {
        Instance.isGameExecute = true;
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Marks the game as lost.
    /// </summary>
    public static void GameOver()
    {
        Instance.isGameOver = true;
    }

    /// <summary>
    /// Plays the current stage again through the loading scene, with the player's health and
    /// shields refilled.
    /// </summary>
    public static void RestartGame()
    {
        Instance.isGameOver = false;
        Instance.dynamicData.PlayerResetHealth();
        Instance.dynamicData.PlayerResetPhysicShield();
        Instance.dynamicData.PlayerResetMagicShield();
        Instance.PutSceneLoadExtra("ForwardScene", "StageScene");
        // LoadStageMapIntroID still holds the stage that was entered, from the guide or from the run.
        SceneLoader.Instance.SwitchScene("LoadingScene");
        SceneLoader.Instance.ActivateScene();
    }

    private static void SendSystemOperate(string content)
    {
        Instance.broadcastService.BroadcastInformation(BroadcastInformation.CreateInformation("GameSystemOperate", content));
    }
    #endregion

    #region Stage
    /// <summary>
    /// Creates a copy of the prefab at the resource address.
    /// </summary>
    public static GameObject CreateObject(ResourceURI uri)
    {
        return Object.Instantiate(Instance.assetService.LoadAsset<GameObject>(uri));
    }

    /// <summary>
    /// Plays a sound effect.
    /// </summary>
    public static void PlaySFX(string clip)
    {
        AudioManager.Instance.Play("GameSFX", clip, Vector3.zero);
    }

    /// <summary>
    /// Tells the screens which hand the player now holds.
    /// </summary>
    public static void BroadcastPlayerWeaponSwap(bool isLeftHand)
    {
        Instance.broadcastService.BroadcastInformation(BroadcastInformation.CreateInformation("WeaponSwap", isLeftHand ? "SwapToLeft" : "SwapToRight"));
    }

    /// <summary>
    /// Shows a notice on the stage; a fade time of 0 or less keeps it up until HideGameNotice.
    /// </summary>
    public static void ShowGameNotice(string text, float fadeTime)
    {
        BroadcastInformation msg = BroadcastInformation.CreateInformation("StageOperate", "StageShowNotice");
        msg.PutStringExtra("NoticeContent", text);
        msg.PutFloatExtra("NoticeFadeTime", fadeTime);
        Instance.broadcastService.BroadcastInformation(msg);
    }

    /// <summary>
    /// Hides the stage notice.
    /// </summary>
    public static void HideGameNotice()
    {
        Instance.broadcastService.BroadcastInformation(BroadcastInformation.CreateInformation("StageOperate", "StageHideNotice"));
    }
    #endregion
}

/// <summary>
/// The settings saved between runs.
/// </summary>
public class GameConfigs
{
    /// <summary>Input type, an index into GlobalConfigs.GameInputTypeNameList; 2 is the one offered.</summary>
    public int inputType = InputManager.BaseInput.InputTouch;
    /// <summary>Music volume grade, 0 to 4; each grade is a quarter of full volume.</summary>
    public int musicVolume = 4;
    /// <summary>Effect volume grade, 0 to 4.</summary>
    public int effectVolume = 4;
}
