/*
 * Runs a listening puzzle: on start it randomly picks one of the baked tunes along with its target
 * note index, and wires the keypad buttons to report back by position. Button 0 plays the tune
 * through the tone generator. Button 1 asks the generator which note is sounding, passes or
 * strikes on that answer, then stops playback.
 */
using System;
using BombGame;
using UnityEngine;

public class MusicComponent : BombComponent, IButtonParent
{

	protected static log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(MusicComponent));

	public KeypadButton[] buttons;

	public ToneGenerator toneGenerator;

	/// <summary>
	/// Set once in Start; currentTune and correctNote are always taken from the same tuneIndex, so
	/// the tune and its answer stay paired.
	/// </summary>
	private float[] currentTune;
	private int correctNote;
	private int tuneIndex;

	// Baked tunes
	static private float C = 554.37f;
	static private float D = 587.33f;
	static private float E = 659.25f;
	static private float F = 698.46f;
	static private float G = 783.99f;
	static private float A = 880f;
	static private float B = 987.77f;

	static private float[] tune4A = { F, E, E, D };
	static private float[] tune4B = { A, B, A, B };
	static private float[] tune4C = { C, A, D, G };
	static private float[] tune4D = { A, G, C, B };
	static private float[] tune5A = { A, A, A, D, D };
	static private float[] tune5B = { G, A, G, A, G };
	static private float[] tune5C = { A, B, B, A, C };
	static private float[] tune5D = { G, F, E, E, G };
	static private float[] tune6A = { A, A, B, B, C, C };
	static private float[] tune6B = { D, C, A, B, D, C };
	static private float[] tune6C = { G, G, G, G, G, G };

	/// <summary>
	/// Read in parallel with tunes: entry k is the note index that passes for tune k, compared
	/// against the generator's current tune index in Solve.
	/// </summary>
	static private int[] correctIndex = {2, 1, 3, 3, 4, 2, 1, 3, 5, 3, 3, 1};
	static private float[][] tunes = { tune4A, tune4B, tune4C, tune4D, tune5A, tune5B, tune5C, tune5D, tune6A, tune6B, tune6C }; 

	protected override void Start()
	{
		base.Start();

		// The integer overload of Random.Range excludes the upper bound, so tuneIndex runs 0 to
		// tunes.Length - 1; for example tuneIndex 1 gives correctNote 1.
		tuneIndex = UnityEngine.Random.Range(0, tunes.Length);
		currentTune = tunes[tuneIndex];
		correctNote = correctIndex[tuneIndex];
		Logger.Info("Music created currentTune " + tuneIndex);

		for (int i = 0; i < buttons.Length; i++)
		{
			// Each button reports its array position as its index, which is how ButtonDown tells
			// play (0) from stop (1).
			buttons[i].ParentComponent = this;
			buttons[i].ButtonIndex = i;
		}
	}

	private void Update()
	{

	}

	private void PlayTune()
	{
		toneGenerator.PlayTune(currentTune);
	}

	private void StopTune()
	{
		toneGenerator.StopTune();
	}

	public bool ButtonDown(int index)
	{
		switch (index)
		{
			//play the tune
			case 0:
				PlayTune();
				break;
			// push the stop button
			case 1:
				// Solve has to run before StopTune, because it reads IsPlaying and the current
				// note index, and stopping first would make every press count as not playing.
				bool pass = Solve();
				StopTune();
				return pass;
		}

		// Indices other than 0 and 1, and the play button itself, never report a pass.
		return false;
	}

	public bool ButtonUp(int index)
	{
		return false;
	}

	/// <summary>
	/// A stop pressed while nothing is playing is ignored with no strike. Otherwise the note
	/// sounding at that moment must equal correctNote exactly.
	/// </summary>
	protected bool Solve()
	{
		if(!toneGenerator.IsPlaying())
		{
			Logger.Info("Stop pressed when not playing");
			return false;
		}

		int index = toneGenerator.GetTuneIndex();

		if(index == correctNote)
		{
			Logger.Info("Music pass stopped at: " + index + " Correct: " + correctNote + " Index: " + tuneIndex);
			HandlePass();
			return true;
		}
		else
		{
			Logger.Info("Music fail stopped at: " + index + " Correct: " + correctNote + " Index: " + tuneIndex);
			HandleStrike(Assets.Scripts.Records.InteractionTypeEnum.PushButton);
			return false;
		}
	}

	public bool IsLocked()
	{
		return Bomb.HasDetonated;
	}
}
