namespace MimeMex
{
	/// <summary>
	/// One clip of SoundManager each.
	/// </summary>
	public enum AudioClipType
	{
		GameOver, Coin, EarnCoin, Score
	}
}
