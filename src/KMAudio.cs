using System;
using UnityEngine;

/// <summary>
/// Mod kit: lets a mod play its own sounds (by clip name) and the game's sounds. The game's
/// ModAudio, added beside it when the mod loads, fills the handlers; until then a call does nothing.
/// </summary>
public class KMAudio : MonoBehaviour
{
	public delegate void PlaySoundAtTransformHandler(string name, Transform transform);

	public delegate void PlayGameSoundAtTransformHandler(KMSoundOverride.SoundEffect sound, Transform transform);

	public delegate KMAudioRef PlaySoundAtTransformWithRefHandler(string name, Transform transform, bool loop);

	public delegate KMAudioRef PlayGameSoundAtTransformWithRefHandler(KMSoundOverride.SoundEffect sound, Transform transform);

	public PlaySoundAtTransformHandler HandlePlaySoundAtTransform;

	public PlayGameSoundAtTransformHandler HandlePlayGameSoundAtTransform;

	public PlaySoundAtTransformWithRefHandler HandlePlaySoundAtTransformWithRef;

	public PlayGameSoundAtTransformWithRefHandler HandlePlayGameSoundAtTransformWithRef;

	/// <summary>
	/// Plays one of the mod's own clips, by the clip's name in its bundle.
	/// </summary>
	public void PlaySoundAtTransform(string name, Transform transform)
	{
		if (HandlePlaySoundAtTransform != null)
		{
			HandlePlaySoundAtTransform(name, transform);
		}
	}

	public void PlayGameSoundAtTransform(KMSoundOverride.SoundEffect sound, Transform transform)
	{
		if (HandlePlayGameSoundAtTransform != null)
		{
			HandlePlayGameSoundAtTransform(sound, transform);
		}
	}

	/// <summary>
	/// Like PlaySoundAtTransform, but returns a reference that can stop the sound. Null when no
	/// handler is set.
	/// </summary>
	public KMAudioRef PlaySoundAtTransformWithRef(string name, Transform transform, bool loop = false)
	{
		if (HandlePlaySoundAtTransformWithRef != null)
		{
			return HandlePlaySoundAtTransformWithRef(name, transform, loop);
		}
		return null;
	}

	public KMAudioRef PlayGameSoundAtTransformWithRef(KMSoundOverride.SoundEffect sound, Transform transform)
	{
		if (HandlePlayGameSoundAtTransformWithRef != null)
		{
			return HandlePlayGameSoundAtTransformWithRef(sound, transform);
		}
		return null;
	}

	/// <summary>
	/// A sound that is playing. Calling StopSound stops it; it does nothing when the game had no
	/// sound to play.
	/// </summary>
	public class KMAudioRef
	{
		public Action StopSound = delegate { };
	}
}
