using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The engine's part for the start: opens the start-up scene with its StartupController and steps
/// frames until the loading scene, with its LoadingController, has gone on to the menu scene. The
/// game's log lines are printed as they are logged.
/// </summary>
public static class Program
{
    /// <summary>
    /// Longest run, in frames, before giving up on reaching the menu.
    /// </summary>
    private const int MAX_FRAMES = 60 * 30;

    /// <summary>
    /// Runs the start-up and loading scenes, then prints the active scene.
    /// </summary>
    public static void Main()
    {
        AssetTable.Put("StartupScene", (Action)BuildStartupScene);
        AssetTable.Put("LoadingScene", (Action)BuildLoadingScene);
        SceneManager.LoadScene("StartupScene");

        for (int frame = 0; frame < MAX_FRAMES && SceneManager.GetActiveScene().name != "MenuScene"; frame++)
        {
            EngineLoop.Step();
        }

        Console.WriteLine("Active scene: " + SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Builds what the loading scene holds: its controller object.
    /// </summary>
    private static void BuildLoadingScene()
    {
        new GameObject("LoadingController").AddComponent<LoadingController>();
    }

    /// <summary>
    /// Builds what the start-up scene holds: the controller object, inactive until its inspector
    /// field is set, with the sceneMask image as its child.
    /// </summary>
    private static void BuildStartupScene()
    {
        GameObject controllerObject = new GameObject("StartupController");
        controllerObject.SetActive(false);
        GameObject maskObject = new GameObject("SceneMask");
        maskObject.transform.SetParent(controllerObject.transform);
        StartupController controller = controllerObject.AddComponent<StartupController>();
        controller.sceneMask = maskObject.AddComponent<Image>();
        controllerObject.SetActive(true);
    }
}
