namespace MimeMex
{
	/// <summary>
	/// Who moves a unit.
	/// </summary>
	public enum UnitType
	{
		Player, AI
	}
}
