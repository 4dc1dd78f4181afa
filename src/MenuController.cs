/*
 * Runs the menu scene. It fades a full-screen mask out on start, then every few seconds pans the
 * camera across a randomly chosen stage map. It also reacts to broadcast commands by fading the
 * mask back in before it switches scene or quits. The isScanMap flag is shared between the intro
 * fade, the idle timer in UpdateScan and the pan coroutine, so only one of them drives the camera
 * at a time. Each pan runs in a fixed order: StartMapScan, then a map fade-in, then UpdateMapScan,
 * then a fade-out, then OnMapHide.
 */
using SeldaDex.Basics;
using SeldaDex.AudioManagement;
using SeldaDex.Components;
using SeldaDex.Services.Broadcast;
using SeldaDex.SceneManagement;
using SeldaDex.Utils;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuController : BaseObject
{
    public Image sceneMask;

    public Camera menuCamera;

    public Image mapMask;

    public Transform menuBackground;

    /// <summary>
    /// Starts true so no pan begins until the intro fade has ended in OnMaskHide. It is true for
    /// the whole of a pan, and false only while the cooldown runs.
    /// </summary>
    private bool isScanMap = true;

    private ImageFadeAnimation fadeAnimation;

    private AudioController bgmPlayer;

    private ImageFadeAnimation mapFadeAnimation;

    private List<StageMapShowCase> mapShowCases;

    private StageMapShowCase currentCase;

    private CommonTimer scanCooldownTimer;

    protected override void OnAwake()
    {
        base.OnAwake();
        mapShowCases = new List<StageMapShowCase>();
        // Every direct child of the background is expected to carry a StageMapShowCase. The list
        // follows child order.
        if (menuBackground != null)
        {
            for (int i = 0; i < menuBackground.childCount; i++)
            {
                mapShowCases.Add(menuBackground.GetChild(i).GetComponent<StageMapShowCase>());
            }
        }
    }

    protected override void OnStart()
    {
        base.OnStart();
        BroadcastFilter filter = new BroadcastFilter("GameSystemOperate");
        RegisterBroadcastReceiver(filter, ReceiveBroadcast);
        sceneMask.gameObject.SetActive(true);
        fadeAnimation = new ImageFadeAnimation(sceneMask);
        fadeAnimation.SetupDuration(1f);
        // Alpha goes from 1 to 0 over one second, revealing the scene. Playing backward covers it
        // again for scene changes and quitting.
        fadeAnimation.SetupAlpha(1f, 0f);
        fadeAnimation.Play(isForward: true, OnMaskHide);
        mapFadeAnimation = new ImageFadeAnimation(mapMask);
        mapFadeAnimation.SetupDuration(1f);
        // The map overlay fades from 1 down to 0.375, so the map stays partly dimmed while the
        // camera pans.
        mapFadeAnimation.SetupAlpha(1f, 0.375f);
        bgmPlayer = AudioManager.Instance.Play("GameBGM", "MenuMusic", Vector3.zero);
        scanCooldownTimer = new CommonTimer(2f);
        RegisterUpdateFunction(GameExecuteOrder.Default, UpdateScan);
    }

    private void OnMaskHide()
    {
        sceneMask.gameObject.SetActive(false);
        GameSystem.Instance.ClearSceneLoadExtra();
        isScanMap = false;
    }

    private void OnMaskShow()
    {
        bgmPlayer.Stop();
        SceneLoader.Instance.ActivateScene();
    }

    private void OnQuit()
    {
        Application.Quit();
    }

    private void UpdateScan()
    {
        if (!isScanMap)
        {
            // The two-second timer only advances while no pan is running, and it is reset after
            // each pan in OnMapHide.
            scanCooldownTimer.UpdateTimer(Time.deltaTime);
            if (scanCooldownTimer.Done)
            {
                StartMapScan();
            }
        }
    }

    private void RandomCase()
    {
        if (currentCase != null)
        {
            currentCase.SetActive(value: false);
            currentCase = null;
        }

        // With no showcases, currentCase stays null. StartMapScan then never starts a fade, and
        // isScanMap stays true, so no further pan is ever tried.
        if (mapShowCases.Count > 0)
        {
            int caseIndex = NumberUtils.RandomInteger(mapShowCases.Count - 1);
            currentCase = mapShowCases[caseIndex];
            currentCase.SetActive(value: true);
        }
    }

    private void StartMapScan()
    {
        isScanMap = true;
        RandomCase();
        if (currentCase != null)
        {
            currentCase.ResetCase();
            Vector3 currentCursor = currentCase.GetCurrentCursor();
            // Only x and y are taken from the showcase, and the camera keeps its own depth.
            currentCursor.z = menuCamera.transform.position.z;
            menuCamera.transform.position = currentCursor;
            // The pan coroutine starts from OnMapShow, after the map fade-in has finished.
            mapFadeAnimation.Play(isForward: true, OnMapShow);
        }
    }

    private IEnumerator UpdateMapScan()
    {
        // The starting cursor is remembered so the camera can return there before the map fades
        // back out.
        Vector3 startPos = currentCase.GetCurrentCursor();
        startPos.z = menuCamera.transform.position.z;
        while (currentCase.HasNext())
        {
            currentCase.MoveNext();
            Vector3 currentCursor = currentCase.GetCurrentCursor();
            currentCursor.z = menuCamera.transform.position.z;

            yield return UpdateSingleScan(currentCursor);
        }
        yield return UpdateSingleScan(startPos);
        mapFadeAnimation.Play(isForward: false, OnMapHide);
    }

    private IEnumerator UpdateSingleScan(Vector3 target)
    {
        float scanTimer = 0f;
        Vector3 startPos = menuCamera.transform.position;
        var distance = (target - startPos).magnitude;
        // The duration in seconds equals the distance, so the camera moves one unit per second. A
        // 3-unit move takes 3 seconds. A zero distance skips the loop, so there is no division by
        // zero.
        float timeLength = distance;

        while (scanTimer < timeLength)
        {
            scanTimer += Time.deltaTime;

            // The last step can overshoot 1 in scanTimer / timeLength. Vector3.Lerp clamps its
            // factor, so the camera stops exactly on the target.
            menuCamera.transform.position = Vector3.Lerp(startPos, target, scanTimer / timeLength);

            yield return null;
        }
    }

    private void OnMapHide()
    {
        isScanMap = false;
        scanCooldownTimer.ResetTimer();
    }

    private void OnMapShow()
    {
        StartCoroutine(UpdateMapScan());
    }

    private void ReceiveBroadcast(BroadcastInformation msg)
    {
        if (msg.BroadcastAction != "GameSystemOperate")
        {
            return;
        }

        if (msg.BroadcastContent == "GameStart")
        {
            // The loading scene reads ForwardScene to know where to go next. These extras are
            // cleared again by OnMaskShow's counterpart in the next menu start, through
            // ClearSceneLoadExtra.
            GameSystem.Instance.PutSceneLoadExtra("ForwardScene", "TheaterScene");
            SceneLoader.Instance.SwitchScene("LoadingScene");
            sceneMask.gameObject.SetActive(true);
            // The scene is activated only once the mask fully covers the screen, in OnMaskShow,
            // which also stops the menu music.
            fadeAnimation.Play(isForward: false, OnMaskShow);
            return;
        }
        if (msg.BroadcastContent == "GuideStart")
        {
            GameSystem.Instance.PutSceneLoadExtra("ForwardScene", "StageScene");
            GameSystem.Instance.PutSceneLoadExtra("LoadStageMapIntroID", GameSystem.Instance.persistData.GetGuideStage());
            SceneLoader.Instance.SwitchScene("LoadingScene");
            sceneMask.gameObject.SetActive(true);
            fadeAnimation.Play(isForward: false, OnMaskShow);
            return;
        }
        if (msg.BroadcastContent == "ApplicationQuit")
        {
            sceneMask.gameObject.SetActive(true);
            fadeAnimation.Play(isForward: false, OnQuit);
            return;
        }
    }

}
