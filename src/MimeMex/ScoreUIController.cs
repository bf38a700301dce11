/*
 * Sorts the incoming scores highest first, in the caller's own list, and fills the fixed rank
 * rows, hiding any rows left over. The entry whose id equals Values.playerId sets the block count,
 * the rank and ScoreManager.LastScore. During a game that entry also picks a camera size, which is
 * tweened when it changes.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace MimeMex
{
	public class ScoreInfo
	{
		public string name;
		public int score;
		public int id;

		public ScoreInfo(int id, string name, int score)
		{
			this.id = id;
			this.name = name;
			this.score = score;
		}
	}

	public class ScoreUIController : MonoBehaviour
	{
		public UnityEngine.UI.Text capturedBlocksText;
		public UnityEngine.UI.Text playerRank;

		public RankListItem[] ranks;

		private float currentSize;

		void Start()
		{
			currentSize = Values.instance.MinimumCameraSize;
		}

		public void UpdateScoreList(List<ScoreInfo> scoreList)
		{
			//sort list
			scoreList.Sort((a,b) => (b.score.CompareTo(a.score)));

			int playerId = Values.instance.playerId;

			if(scoreList.Count < ranks.Length)
			{
				for(int i = scoreList.Count; i < ranks.Length; i++)
					ranks[i].HideItem();
			}

			bool playerFound = false;
			for(int i = 0; i < scoreList.Count; i++)
			{
				if(i < ranks.Length)
					ranks[i].ShowItem(scoreList[i].name, scoreList[i].score, Values.instance.colors[scoreList[i].id]);
				
				if(scoreList[i].id == playerId)
				{
					capturedBlocksText.text = scoreList[i].score +"";
					// Rank is the sorted position plus one; List.Sort is not stable, so tied
					// scores may swap order between updates.
					playerRank.text = (i+1) + "";
					ScoreManager.instance.LastScore = scoreList[i].score;

					if(UIScreenController.instance.CurrentScreenType == UIScreenType.Game)
					{
						SetCameraSize(scoreList[i].score);
					}

					playerFound = true;
				}
			}

			if(!playerFound)
			{
				capturedBlocksText.text = "0";
				playerRank.text = "0";
			}
		}
			
		private void SetCameraSize(int score)
		{
			float newSize = Values.instance.MaximumCameraSize;
			float[] values = Values.instance.CameraResizeValues;
			// Example: minimum 5, maximum 9 and thresholds {10, 50, 100, 200} give a step of 1.
			// Score 30 first fits under 50 at index 1, so the size is 6, while score 250 fits none
			// and keeps 9. With an empty array the loop never runs and the size is the maximum.
			float diff = (Values.instance.MaximumCameraSize - Values.instance.MinimumCameraSize) / values.Length;
			for(int i = 0; i < values.Length ; i++)
			{
				// First threshold at or above the score picks the step; scores above all
				// thresholds take the maximum size.
				if(score <= values[i])
				{
					newSize = Values.instance.MinimumCameraSize + (diff*i);
					break;
				}
			}

			// Comparing with the last requested size starts a tween only when the step changes,
			// not on every score update.
			if(newSize != currentSize)
			{
				currentSize = newSize;

				DOTween.To(()=> Camera.main.orthographicSize, x=> Camera.main.orthographicSize = x, currentSize, Values.instance.ZoomSpeed);
			}
		}
	}
}
