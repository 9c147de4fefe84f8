/// <summary>
/// Declares global enums for the audio group and play style; Music and Linear are the zero
/// defaults.
/// </summary>
public enum AudioGroup
{
    Music,
    Sfx,
    Voice
}

public enum PlayStyle
{
    Linear,
    Random
}
