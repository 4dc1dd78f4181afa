using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays an effect for its duration: runs the events registered at points of its play time,
/// then the finish callbacks, and destroys its object if set to.
/// </summary>
public class ParticleController : MonoBehaviour
{
    /// <summary>
    /// Length of one play in seconds (set in the prefab).
    /// </summary>
    public float duration = 1f;

    // Events by play time; registering at the same time again replaces the event
    private readonly SortedDictionary<float, Action<GameObject>> timeEvents = new SortedDictionary<float, Action<GameObject>>();
    private Action<GameObject> finishCallback;
    private bool autoDestroy;
    private bool isPlaying;
    private float playTime;

    /// <summary>
    /// Destroys the effect's object when a play finishes.
    /// </summary>
    public void SetupAutoDestroy()
    {
        autoDestroy = true;
    }

    /// <summary>
    /// Starts a play from the beginning.
    /// </summary>
    public void StartPlay()
    {
        isPlaying = true;
        playTime = 0f;
    }

    /// <summary>
    /// Runs the callback with the effect's object when a play finishes.
    /// </summary>
    public void RegisterFinishCallback(Action<GameObject> callback)
    {
        finishCallback += callback;
    }

    /// <summary>
    /// Runs the callback with the effect's object when a play reaches the time.
    /// </summary>
    public void RegisterEvent(float time, Action<GameObject> callback)
    {
        timeEvents[time] = callback;
    }

    private void Update()
    {
        if (!isPlaying)
        {
            return;
        }

        float lastTime = playTime;
        playTime += Time.deltaTime;
        foreach (var pair in timeEvents)
        {
            if (lastTime < pair.Key && pair.Key <= playTime)
            {
                pair.Value(gameObject);
            }
        }

        if (playTime >= duration)
        {
            isPlaying = false;
            finishCallback?.Invoke(gameObject);
            if (autoDestroy)
            {
                Destroy(gameObject);
            }
        }
    }
}
