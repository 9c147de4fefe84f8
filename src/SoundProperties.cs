/*
 * Declares Unity property attributes that only store settings for marked fields.
 * SoundFileAttribute keeps a maximum duration, defaulting to 0, and a substring to look for,
 * defaulting to empty. StreamingAssetsPathAttribute keeps an identifier.
 */
using UnityEngine;


public class SoundFileAttribute : PropertyAttribute
{
    public float MaxDuration;
    public string Containing = string.Empty;

    public SoundFileAttribute(float maxDuration)
    {
        MaxDuration = maxDuration;
    }

    public SoundFileAttribute()
    {
        MaxDuration = 0;
        Containing = string.Empty;
    }

    /// <summary>
    /// This constructor leaves MaxDuration at its default of 0.
    /// </summary>
    public SoundFileAttribute(string contains)
    {
        Containing = contains;
    }
}

public class StreamingAssetsPathAttribute : PropertyAttribute
{
    public string Identifier;

    public Object AssetObject;


    public StreamingAssetsPathAttribute(string indentifier)
    {
        Identifier = indentifier;
        
        // Creates a fresh empty UnityEngine.Object for each attribute instance.
        AssetObject = new Object();
    }
}
