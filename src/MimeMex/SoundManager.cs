using UnityEngine;

namespace MimeMex
{
	public class SoundManager : MonoBehaviour
	{
		public static SoundManager instance = null;

		public TypedAudioClip[] clips;
		public AudioSource audioSource;

		void Awake()
		{
			if (instance == null)
			{
				instance = this;
			}
			else
			{
				Destroy(gameObject);
			}
		}

		/// <summary>
		/// Stored in PlayerPrefs as the other settings are; sound is on before the first toggle.
		/// </summary>
		private bool IsSoundOn
		{
			get{return PlayerPrefs.GetInt("Sound", 1) == 1;}
			set{PlayerPrefs.SetInt("Sound", value ? 1 : 0);}
		}

		public void PlaySound(AudioClipType type)
		{
			if(IsSoundOn)
				audioSource.PlayOneShot(TypedAudioClip.GetClip(type, clips));
		}

		public void SoundToggle()
		{
			IsSoundOn = !IsSoundOn;
		}
	}
}
