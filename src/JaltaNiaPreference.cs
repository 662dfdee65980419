/*
 * Player preference fields for the mute flags, intro and tutorial progress, warning counts and
 * bonus content. Read-only accessors expose the two mute flags.
 */
using UnityEngine;

public class JaltaNiaPreference : BasePlayerPreference<JaltaNiaPreference> {

    public bool SoundTrackMute;
    public bool SoundFxMute;
    public int VisualizedIntro;
    public int BestPathIndicatorWarnings;
    public int LastTutorialViewed = -1;
    public bool ShowBonusContent;

    public bool isSoundTrackMute {
        get { return SoundTrackMute; }
    }

    public bool isSoundFxMute {
        get { return SoundFxMute; }
    }
}
