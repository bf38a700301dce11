/*
 * Pairs a clip with its AudioClipType. GetClip returns the first matching clip by linear search,
 * or null when none matches.
 */
using UnityEngine;

namespace MimeMex{
[System.Serializable]
public class TypedAudioClip {

	public AudioClipType type;
	public AudioClip source;



	public static AudioClip GetClip(AudioClipType type, TypedAudioClip[] clips)
	{
		for(int i = 0; i < clips.Length; i++)
		{
			if(clips[i].type == type)
			{
				return clips[i].source;
			}
		}

        return null;
	}
}
}
