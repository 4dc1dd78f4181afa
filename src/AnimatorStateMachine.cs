using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Links a character's Animator to the game: it holds the Animator whose flags the character
/// sets, and runs the methods registered for an animator state when the animator leaves it.
/// </summary>
public class AnimatorStateMachine : MonoBehaviour
{
    /// <summary>
    /// The character's animator (set in the prefab).
    /// </summary>
    public Animator animator;

    // Method to run when each state (by its hash) is left
    private readonly Dictionary<int, Action> exitMethods = new Dictionary<int, Action>();

    /// <summary>
    /// The character's animator.
    /// </summary>
    public Animator Animator
    {
        get { return animator; }
    }

    /// <summary>
    /// Runs the method whenever the animator leaves the state.
    /// </summary>
    public void RegisterStateExitMethod(int stateHash, Action method)
    {
        exitMethods[stateHash] = method;
    }

    /// <summary>
    /// Called by the animator's state behaviour when it leaves a state.
    /// </summary>
    public void NotifyStateExit(int stateHash)
    {
        Action method;
        if (exitMethods.TryGetValue(stateHash, out method))
        {
            method();
        }
    }
}
