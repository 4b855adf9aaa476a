/// <summary>
/// Which option a sound follows: the music or the sound effects.
/// </summary>
public enum Type { MUSIC, EFFECT }
