/*
 * Shows or hides one leaderboard row by setting the alpha of its three texts while leaving the
 * objects active. In ShowItem the parameter named color hides the field, so only HideItem uses the
 * field's colour.
 */
using UnityEngine;

namespace MimeMex
{
	public class RankListItem : MonoBehaviour 
	{
		public UnityEngine.UI.Text rankText;
		public UnityEngine.UI.Text nameText;
		public UnityEngine.UI.Text scoreText;

		public Color color;

		public void ShowItem(string name, int score, Color color)
		{
			nameText.text = name;
			scoreText.text = score + string.Empty;
			color.a = 1;
			nameText.color = color;
			scoreText.color = color;
			rankText.color = color;
		}

		public void HideItem()
		{
			color.a = 0;
			nameText.color = color;
			scoreText.color = color;
			rankText.color = color;
		}
	}
}
