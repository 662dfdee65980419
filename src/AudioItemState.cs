/// <summary>
/// Five load and playback states for an audio item, from NotLoaded to Paused.
/// </summary>
public enum AudioItemState
{
    NotLoaded,
    Stopped,
    Playing,
    Fading,
    Paused
}
