/*
 * Drives the theater scene's intro story: it reveals the scene by fading a mask, starts the
 * theater music, and broadcasts activation of node 0 of the Intro plot. Node broadcasts set
 * currentNode, and OnActivateNode turns it into a conversation-start broadcast; a skip walks
 * forward to the next decision node or end node. Game-system broadcasts start a stage, return to
 * the menu or open the player-init window. The two leaving paths show the mask again and activate
 * the next scene when the fade ends.
 */
using SeldaDex.AudioManagement;
using SeldaDex.Basics;
using SeldaDex.Components;
using SeldaDex.DialogueSystem;
using SeldaDex.SceneManagement;
using SeldaDex.Services.Broadcast;
using UnityEngine;
using UnityEngine.UI;

public class TheaterViewRoot : BaseView
{
    public Image sceneMask;

    private PersistDataService persistData;
    private ImageFadeAnimation fadeAnimation;
    private AudioController bgmPlayer;
    private ScenarioNode currentNode;

    protected override void LoadMembers()
    {
        base.LoadMembers();

        // Alpha runs from 1 to 0 over one second; PostLoad plays it with true, and the leaving
        // paths play it with false.
        fadeAnimation = new ImageFadeAnimation(sceneMask);
        fadeAnimation.SetupAlpha(1.0f, 0.0f);
        fadeAnimation.SetupDuration(1.0f);
    }

    protected override void PostLoad()
    {
        base.PostLoad();

        persistData = GameSystem.Instance.persistData;

        // The mask is turned on before the fade so the scene starts covered; OnMaskHide turns it
        // off when the fade ends.
        sceneMask.gameObject.SetActive(true);

        var filter = new BroadcastFilter("GameSystemOperate", "StageMapOperate", "NodeOperate");
        RegisterBroadcastReceiver(filter, ReceiveBroadcast);

        fadeAnimation.Play(true, OnMaskHide);

        bgmPlayer = AudioManager.Instance.Play("GameBGM", "TheaterMusic", Vector3.zero);
    }

    protected override void OnLazyLoad()
    {
        base.OnLazyLoad();

        broadcastService.BroadcastInformation(DialogueSystem.GetNodeActivateBroadcast("Intro", 0));
    }

    private void OnMaskHide()
    {
        sceneMask.gameObject.SetActive(false);
    }
    private void OnMaskShow()
    {
        SceneLoader.Instance.ActivateScene();
    }

    private void OnExitGame()
    {
        SceneLoader.Instance.ActivateScene();
    }

    /// <summary>
    /// Reads currentNode, so it needs a NodeActivate or a skip to have set it first; the
    /// conversation is told which plot and node to start.
    /// </summary>
    private void OnActivateNode()
    {
        var msg = BroadcastInformation.CreateInformation("ConversationOperate", "ConversationStart");
        msg.PutStringExtra("PlotIdentifier", currentNode.nodePlot);
        msg.PutIntegerExtra("NodeIdentifier", currentNode.nodeIdentifier);
        broadcastService.BroadcastInformation(msg);
    }
    /// <summary>
    /// Follows the first connection of each node until it reaches a decision node or one with no
    /// connections, then activates that node; a null current node does nothing.
    /// </summary>
    private void OnSkipCurrentNode()
    {
        while (currentNode != null)
        {
            if (currentNode.nodeType == ScenarioNode.ENUM_NODE_TYPE_DECISION)
            {
                ExecuteNext(OnActivateNode);
                break;
            }
            else
            {
                if (currentNode.nodeConnection.Count > 0)
                {
                    // The next node is looked up in the same plot as the current one, using the
                    // first connection as its index; a plain node in plot Intro with connections
                    // [4, 7] moves to node 4 of Intro.
                    var bookName = currentNode.nodePlot;
                    var nodeIndex = currentNode.nodeConnection.PickFirst();
                    currentNode = persistData.introStory.scenarioLines[bookName].plotNodes[nodeIndex];
                }
                else
                {
                    ExecuteNext(OnActivateNode);
                    break;
                }
            }
        }
    }

    private void ReceiveBroadcast(BroadcastInformation msg)
    {
        if (msg.BroadcastAction == "GameSystemOperate")
        {
            if (msg.BroadcastContent == "GameEnter")
            {
                // InitRandomStageList runs before GetCurrentStage is read into the load extra; the
                // loading scene is requested now, but ActivateScene waits for the fade's end in
                // OnMaskShow.
                GameSystem.Instance.persistData.InitRandomStageList();
                GameSystem.Instance.PutSceneLoadExtra("ForwardScene", "StageScene");
                GameSystem.Instance.PutSceneLoadExtra("LoadStageMapIntroID", GameSystem.Instance.persistData.GetCurrentStage());
                SceneLoader.Instance.SwitchScene("LoadingScene");
                sceneMask.gameObject.SetActive(true);
                fadeAnimation.Play(false, OnMaskShow);
            }
            else if (msg.BroadcastContent == "GameExit")
            {
                SceneLoader.Instance.SwitchScene("LoadingScene");
                GameSystem.Instance.PutSceneLoadExtra("ForwardScene", "MenuScene");
                sceneMask.gameObject.SetActive(true);
                fadeAnimation.Play(false, OnExitGame);
            }
            else if (msg.BroadcastContent == "GameInit")
            {
                WindowUtils.RequestPlayerInitWindow(identifier.TagName);
            }
        }
        else if (msg.BroadcastAction == "NodeOperate")
        {
            var plot = msg.GetStringExtra("PlotIdentifier");
            var index = msg.GetIntegerExtra("NodeIdentifier");
            if (msg.BroadcastContent == "NodeActivate")
            {
                currentNode = persistData.introStory.scenarioLines[plot].plotNodes[index];
                ExecuteNext(OnActivateNode);
            }
            else if (msg.BroadcastContent == "NodeComplete")
            {
                // A negative index ends the chain with no further broadcast; otherwise activation
                // of that plot and index is broadcast again.
                if (index >= 0)
                {
                    broadcastService.BroadcastInformation(DialogueSystem.GetNodeActivateBroadcast(plot, index));
                }
            }
            else if (msg.BroadcastContent == "NodeSkip")
            {
                OnSkipCurrentNode();
            }
        }
    }
    protected override void Release()
    {
        bgmPlayer.Stop();
        base.Release();
    }
}
