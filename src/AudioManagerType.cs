/// <summary>
/// Two audio manager kinds, one for the soundtrack and one for sound effects.
/// </summary>
public enum AudioManagerType
{
    SoundTrack,
    SoundFx,
}
