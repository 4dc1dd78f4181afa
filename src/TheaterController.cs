/*
 * Plays the theater music when this object starts and stops that player when it is released.
 */
using SeldaDex.AudioManagement;
using SeldaDex.Basics;
using UnityEngine;

public class TheaterController : BaseObject
{
    private AudioController bgmPlayer;

    protected override void OnStart()
    {
        bgmPlayer = AudioManager.Instance.Play("GameBGM", "TheaterMusic", Vector3.zero);
    }

    protected override void Release()
    {
        bgmPlayer.Stop();
        base.Release();
    }
}
