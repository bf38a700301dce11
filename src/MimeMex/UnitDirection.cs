namespace MimeMex
{
	/// <summary>
	/// In this order, so the direction buttons 0..3 and AI's grid steps cast to it.
	/// </summary>
	public enum UnitDirection
	{
		Up, Right, Down, Left
	}
}
