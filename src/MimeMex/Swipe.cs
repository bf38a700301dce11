namespace MimeMex
{
	/// <summary>
	/// The direction of a drag that SwipeManager detects.
	/// </summary>
	public enum Swipe
	{
		Up, Right, Down, Left
	}
}
