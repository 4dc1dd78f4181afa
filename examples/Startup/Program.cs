using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The engine's part for the start: opens the start-up scene with its StartupController and steps
/// frames until the start-up scene hands over to the loading scene. The game's log lines are
/// printed as they are logged.
/// </summary>
public static class Program
{
    /// <summary>
    /// Longest run, in frames, before giving up on the hand-over.
    /// </summary>
    private const int MAX_FRAMES = 60 * 30;

    /// <summary>
    /// Runs the start-up scene, then prints the active scene and the ForwardScene extra.
    /// </summary>
    public static void Main()
    {
        AssetTable.Put("StartupScene", (Action)BuildStartupScene);
        SceneManager.LoadScene("StartupScene");

        for (int frame = 0; frame < MAX_FRAMES && SceneManager.GetActiveScene().name != "LoadingScene"; frame++)
        {
            EngineLoop.Step();
        }

        Console.WriteLine("Active scene: " + SceneManager.GetActiveScene().name);
        Console.WriteLine("ForwardScene: " + GameSystem.Instance.GetSceneLoadExtra("ForwardScene"));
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
