using UnityEngine;

//=================================================
//	Sample script for streaming audio using AudioSource.
//	(StreamClip function: http://docs.unity3d.com/ScriptReference/AudioClip.Create.html)
//==================================================
public class LeanAudioStream
{
	public int position = 0;
	public AudioClip audioClip;
	public float[] audioArr;

	public LeanAudioStream(float[] audioArr)
	{
		this.audioArr = audioArr;
	}

	
	//	Fill it with your own sound samples.
	//	Be aware of the position value, which is a position of last returned sample by Unity.
	//	You also need to set position accordingly.
	
	public void OnAudioRead(float[] data)
	{
		for (var i = 0; i < data.Length; ++i) {
			// position + data.Length must not exceed audioArr.Length, or the indexing throws.
			data[i] = audioArr [position];
			// You can also copy data from your wav or ogg original files.
			++position;
		}
	}

	
	//	By setting position manually, you can provide looping wav sampled sounds without clicking noises.
	
	public void OnAudioSetPosition(int newPosition)
	{
		// position is the index of the next sample that OnAudioRead copies.
		position = newPosition;
	}
}
