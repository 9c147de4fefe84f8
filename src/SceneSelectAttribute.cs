using UnityEngine;

/// <summary>
/// Marks a string field that holds a scene name, so the inspector can offer the build scenes.
/// </summary>
public class SceneSelectAttribute : PropertyAttribute
{
}
