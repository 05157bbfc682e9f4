using UnityEngine;

/// <summary>
/// Makes a sine tone: one steady frequency, or a tune of NoteTime-long notes played once. The
/// samples are written in OnAudioFilterRead.
/// </summary>
public class ToneGenerator : MonoBehaviour
{
	public float NoteTime = 0.5f;

	public float Volume = 0.25f;

	protected float[] tune;
	protected int tuneIndex;
	protected float noteStartTime;
	protected bool isPlaying;

	protected float frequency;
	protected double phase;
	protected int sampleRate = 48000;

	public void PlayFrequency(float newFrequency)
	{
		tune = null;
		frequency = newFrequency;
		isPlaying = true;
	}

	public void PlayTune(float[] newTune)
	{
		tune = newTune;
		tuneIndex = 0;
		noteStartTime = Time.time;
		isPlaying = tune.Length > 0;
		if (isPlaying)
		{
			frequency = tune[0];
		}
	}

	public void StopTune()
	{
		isPlaying = false;
		tune = null;
	}

	public bool IsPlaying()
	{
		return isPlaying;
	}

	/// <summary>
	/// The note of the tune now sounding, counting from 0.
	/// </summary>
	public int GetTuneIndex()
	{
		return tuneIndex;
	}

	public void SetVolume(float newVolume)
	{
		Volume = Mathf.Clamp01(newVolume);
	}

	protected void Update()
	{
		if (!isPlaying || tune == null)
		{
			return;
		}
		int index = (int)((Time.time - noteStartTime) / NoteTime);
		if (index >= tune.Length)
		{
			isPlaying = false;
			tune = null;
		}
		else
		{
			tuneIndex = index;
			frequency = tune[index];
		}
	}

	protected void OnAudioFilterRead(float[] data, int channels)
	{
		double step = 2.0 * Mathf.PI * frequency / sampleRate;
		for (int i = 0; i < data.Length; i += channels)
		{
			float sample = isPlaying ? Volume * Mathf.Sin((float)phase) : 0f;
			phase = (phase + step) % (2.0 * Mathf.PI);
			for (int c = 0; c < channels; c++)
			{
				data[i + c] = sample;
			}
		}
	}
}
