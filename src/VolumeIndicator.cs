/*
 * Shows the AudioListener volume as level objects plus a percentage string, redrawn when Update
 * sees the volume change, and steps the volume up on each click.
 */
using UnityEngine;
using UnityEngine.UI;

public class VolumeIndicator : MonoBehaviour
{
	public float AudioJumpValue = 0.25f;

	public GameObject[] VolumeObjects;

	public float[] AudioLevels;

	public int VolumeParts;

	public float lastVolumeLevel;

	public bool IsMuted;

	public UnityEventString OnVolumeChange;

	// Start is called before the first frame update
	void Start()
	{

		VolumeParts = VolumeObjects.Length;

		SetuAudioUI();
	}

	public void OnClick()
	{
		float newAudioValue = AudioListener.volume;

		newAudioValue = newAudioValue + AudioJumpValue;

		// Example with a step of 0.25: 0.5 becomes 0.75, 0.75 becomes 1, and 1 wraps to 0. Any
		// result of 0.9 or more snaps to 1.
		if (newAudioValue > 1)
		{
			newAudioValue = 0;
		}

		if (newAudioValue >= 0.9f)
		{
			newAudioValue = 1;
		}

		AudioListener.volume = newAudioValue;
	}

	// Update is called once per frame
	void Update()
	{
		if (lastVolumeLevel != AudioListener.volume)
		{
			lastVolumeLevel = AudioListener.volume;
			SetuAudioUI();
		}
	}

	public void SetuAudioUI()
	{
		// AudioLevels needs at least as many entries as VolumeObjects. Each object stays on while
		// the volume reaches its threshold.
		for (int i = 0; i < VolumeObjects.Length; i++)
		{
			if (AudioListener.volume >= AudioLevels[i])
			{
				VolumeObjects[i].SetActive(true);
			}
			else
			{
				VolumeObjects[i].SetActive(false);
			}
		}
		
		OnVolumeChange.Invoke((AudioListener.volume*100).ToString("00"));

	}


}
