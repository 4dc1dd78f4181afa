using SeldaDex.Basics;
using SeldaDex.DialogueSystem;
using SeldaDex.Services.Broadcast;
using UnityEngine.UI;

/// <summary>
/// The theater's conversation: shows the actor and dialogue of each node that TheaterViewRoot
/// starts. Continue completes the node with its first connection, or on a node with no connection
/// asks for the game's set-up; Skip skips ahead.
/// </summary>
public class ConversationView : BaseView
{
    private Text actorText;
    private Text dialogueText;

    /// <summary>
    /// The node shown, from the intro scenario.
    /// </summary>
    private ScenarioNode currentNode;

    /// <summary>
    /// Finds the texts and wires the continue and skip buttons.
    /// </summary>
    protected override void LoadViews()
    {
        base.LoadViews();
        actorText = FindComponent<Text>("DialogueBox/Actor");
        dialogueText = FindComponent<Text>("DialogueBox/Dialogue");
        FindComponent<Button>("ButtonArea/ContinueButton").SetupButtonListener(OnContinueButtonClick);
        FindComponent<Button>("ButtonArea/SkipButton").SetupButtonListener(OnSkipButtonClick);
    }

    /// <summary>
    /// Listens for the conversations to show.
    /// </summary>
    protected override void PostLoad()
    {
        base.PostLoad();
        RegisterBroadcastReceiver(new BroadcastFilter("ConversationOperate"), ReceiveBroadcast);
    }

    /// <summary>
    /// Shows the node's actor and dialogue.
    /// </summary>
    public override void UpdateViews()
    {
        base.UpdateViews();
        actorText.text = currentNode.nodeActor;
        dialogueText.text = currentNode.nodeDialogue;
    }

    private void ReceiveBroadcast(BroadcastInformation msg)
    {
        if (msg.BroadcastContent == "ConversationStart")
        {
            string plot = msg.GetStringExtra("PlotIdentifier");
            currentNode = GameSystem.Instance.persistData.introStory.scenarioLines[plot].plotNodes[msg.GetIntegerExtra("NodeIdentifier")];
            NotifyUpdate();
        }
    }

    private void OnContinueButtonClick()
    {
        if (currentNode.nodeConnection.Count > 0)
        {
            broadcastService.BroadcastInformation(DialogueSystem.GetNodeCompleteBroadcast(currentNode.nodePlot, currentNode.nodeConnection.PickFirst()));
        }
        else
        {
            broadcastService.BroadcastInformation(BroadcastInformation.CreateInformation("GameSystemOperate", "GameInit"));
        }
    }

    private void OnSkipButtonClick()
    {
        broadcastService.BroadcastInformation(DialogueSystem.GetNodeSkipBroadcast(currentNode.nodePlot, currentNode.nodeIdentifier));
    }
}
