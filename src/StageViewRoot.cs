using SeldaDex;
using SeldaDex.Basics;
using SeldaDex.SceneManagement;
using SeldaDex.Services.Broadcast;
using UnityEngine;

/// <summary>
/// Root of the stage scene, as TheaterViewRoot is the theater's: puts the scene's player into the
/// character manager and shows the map, then leaves through the loading scene for the menu on
/// GameExit, or on GameNext for the run's next stage (the menu once the run or the guide is over).
/// </summary>
public class StageViewRoot : BaseView
{
    /// <summary>
    /// The scene's player.
    /// </summary>
    public GameObject stagePlayer;

    protected override void PostLoad()
    {
        base.PostLoad();

        ObjectManagement.FindComponent<StageCharacterManager>("StageCharacterManager", "StageScene").PlayerCharacter = stagePlayer;

        RegisterBroadcastReceiver(new BroadcastFilter("GameSystemOperate"), ReceiveBroadcast);
    }

    protected override void OnLazyLoad()
    {
        base.OnLazyLoad();

        // Every screen of the stage has started and listens by now.
        broadcastService.BroadcastInformation(BroadcastInformation.CreateInformation("StageMapOperate", "StageMapShow"));
    }

    private void ReceiveBroadcast(BroadcastInformation msg)
    {
        if (msg.BroadcastContent == "GameExit")
        {
            LeaveStage("MenuScene");
        }
        else if (msg.BroadcastContent == "GameNext")
        {
            // The clear window paused the game.
            GameSystem.ResumeGame();
            PersistDataService persistData = GameSystem.Instance.persistData;
            // The guide's stage is not part of the run.
            bool isGuide = object.Equals(GameSystem.Instance.GetSceneLoadExtra("LoadStageMapIntroID"), persistData.GetGuideStage());
            int nextStage = isGuide ? -1 : persistData.StepNextStage();
            if (nextStage >= 0)
            {
                GameSystem.Instance.PutSceneLoadExtra("LoadStageMapIntroID", nextStage);
                LeaveStage("StageScene");
            }
            else
            {
                LeaveStage("MenuScene");
            }
        }
    }

    private void LeaveStage(string forwardScene)
    {
        GameSystem.Instance.PutSceneLoadExtra("ForwardScene", forwardScene);
        SceneLoader.Instance.SwitchScene("LoadingScene");
        SceneLoader.Instance.ActivateScene();
    }
}
