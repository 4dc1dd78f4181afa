using System;
using UnityEngine.UI;

/// <summary>
/// Extension methods for UI buttons.
/// </summary>
public static class ButtonExtensions
{
    /// <summary>
    /// Calls the action whenever the button is clicked.
    /// </summary>
    public static void SetupButtonListener(this Button button, Action onClick)
    {
        button.onClick.AddListener(() => onClick());
    }
}
