/// <summary>
/// Picks sound effects, music or all audio.
/// </summary>
public enum AUDIO_KIND { SOUND, MUSIC, ALL }
