/*
 * Routes a KMAudio component's four play handlers to MasterAudio so mod code can play sounds at a
 * transform. Mod-supplied names are prefixed with ModName and an underscore to form the group
 * name. Built-in game sound effects are looked up in ModSoundMap.GroupNameMap. The WithRef
 * variants return a KMAudioRef whose StopSound stops the variation that actually played.
 */
using UnityEngine;

public class ModAudio : MonoBehaviour
{
	private void Awake()
	{
		// Plain assignment replaces any handler already set on KMAudio instead of adding to it.
		base.GetComponent<KMAudio>().HandlePlaySoundAtTransform = new KMAudio.PlaySoundAtTransformHandler(this.PlaySoundAtTransform);
		base.GetComponent<KMAudio>().HandlePlayGameSoundAtTransform = new KMAudio.PlayGameSoundAtTransformHandler(this.PlayGameSoundAtTransform);
		base.GetComponent<KMAudio>().HandlePlaySoundAtTransformWithRef = new KMAudio.PlaySoundAtTransformWithRefHandler(this.PlaySoundAtTransformWithRef);
		base.GetComponent<KMAudio>().HandlePlayGameSoundAtTransformWithRef = new KMAudio.PlayGameSoundAtTransformWithRefHandler(this.PlayGameSoundAtTransformWithRef);
	}

	private KMAudio.KMAudioRef PlayGameSoundAtTransformWithRef(KMSoundOverride.SoundEffect sound, Transform transform)
	{
		string groupName = string.Empty;
		bool hasGroupName = ModSoundMap.GroupNameMap.TryGetValue(sound, out groupName);
		KMAudio.KMAudioRef kmaudioRef = new KMAudio.KMAudioRef();
		// An unmapped sound plays nothing, and the returned ref gets no stop handler.
		if (hasGroupName)
		{
			DarkTonic.MasterAudio.PlaySoundResult result = DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransform(groupName, transform, 1f, null, 0f, null, false, false);
			kmaudioRef.StopSound += delegate()
			{
				if (result != null && result.ActingVariation != null)
				{
					result.ActingVariation.Stop(false, false);
				}
			};
		}
		return kmaudioRef;
	}

	private KMAudio.KMAudioRef PlaySoundAtTransformWithRef(string name, Transform transform, bool loop)
	{
		KMAudio.KMAudioRef kmaudioRef = new KMAudio.KMAudioRef();
		// ModName must be set before playback; with ModName "Foo", the name "beep" requests group
		// "Foo_beep".
		name = this.ModName + "_" + name;
		DarkTonic.MasterAudio.PlaySoundResult result = DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransform(name, transform, 1f, null, 0f, null, false, false);
		// Only if playback started; the loop flag is set on the variation that was actually
		// chosen.
		if (result != null && result.ActingVariation != null)
		{
			result.ActingVariation.VarAudio.loop = loop;
		}
		// The handler captures this call's result, so stopping acts only on this playback and does
		// nothing if playback never started.
		kmaudioRef.StopSound += delegate()
		{
			if (result != null && result.ActingVariation != null)
			{
				result.ActingVariation.Stop(false, false);
			}
		};
		return kmaudioRef;
	}

	protected void PlaySoundAtTransform(string name, Transform transform)
	{
		name = this.ModName + "_" + name;
		DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget(name, transform, 1f, null, 0f, null);
	}

	protected void PlayGameSoundAtTransform(KMSoundOverride.SoundEffect sound, Transform transform)
	{
		string groupName = string.Empty;
		if (ModSoundMap.GroupNameMap.TryGetValue(sound, out groupName))
		{
			DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget(groupName, transform, 1f, null, 0f, null);
		}
	}

	public string ModName;
}
