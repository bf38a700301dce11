namespace MimeMex
{
	/// <summary>
	/// How the player steers; kept by name in PlayerPrefs.
	/// </summary>
	public enum ControllerType
	{
		Swipe, DPad, Dimidiated
	}
}
