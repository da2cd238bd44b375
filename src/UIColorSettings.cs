using UnityEngine;

/// <summary>
/// A collection of colors that are managed all in one place for multiple UI elements
/// </summary>
public class UIColorSettings : ScriptableObject
{
    public Color canSelectColor;

    public Color cantSelectColor;
}
