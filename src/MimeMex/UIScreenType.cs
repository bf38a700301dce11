namespace MimeMex
{
	/// <summary>
	/// One for each UIScreen; UIScreenController changes between them.
	/// </summary>
	public enum UIScreenType
	{
		MainMenu, Game, Loading, Pause, GameOver, Shop, Settings, Item
	}
}
