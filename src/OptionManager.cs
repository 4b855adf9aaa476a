/// <summary>
/// The player's options, read by the sound and run scripts.
/// </summary>
public class OptionManager {

	public static bool musicOn = true;
	public static bool effectOn = true;
	public static bool expertMode = false;
}
