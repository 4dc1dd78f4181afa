using SeldaDex.Basics;
using SeldaDex.SceneManagement;

/// <summary>
/// The loading scene: goes on to the scene that the last one handed over as ForwardScene. The other
/// extras stay for that scene (the stage reads LoadStageMapIntroID).
/// </summary>
public class LoadingController : BaseObject
{
    protected override void OnStart()
    {
        base.OnStart();

        SceneLoader.Instance.SwitchScene((string)GameSystem.Instance.GetSceneLoadExtra("ForwardScene"));
        SceneLoader.Instance.ActivateScene();
    }
}
