using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A beat clock on the audio clock. Value counts cycles of TimePerCycle seconds from the first
/// beat (0 at that beat, 1 a cycle later, negative during the cycle of lead-in before it). Events
/// fire each cycle when Value passes their point in the cycle; sounds start their lead-in time
/// early so that they land on their point.
/// </summary>
public class RhythmMaker
{
	public enum SchedulingType
	{
		/// <summary>
		/// Sounds are started when their lead-in point is reached.
		/// </summary>
		None,

		/// <summary>
		/// Sounds are scheduled on the audio clock for the exact time of their point.
		/// </summary>
		Scheduled
	}

	public delegate void RhythmEvent(double passedValue, double newValue, double beatStartDSPTime, double currentDSPTime);

	public class Sound
	{
		public AudioSource Source;
		public double LeadInTime;
	}

	protected class Trigger
	{
		public double Point;
		public bool FiresInLeadIn;
		public RhythmEvent Event;
	}

	protected double timePerCycle;
	protected SchedulingType scheduling;
	protected List<Trigger> triggers = new List<Trigger>();

	protected bool isRunning;
	protected double startDSPTime;
	protected double stopValue;
	protected double lastValue;

	public RhythmMaker(double timePerCycle, SchedulingType scheduling)
	{
		this.timePerCycle = timePerCycle;
		this.scheduling = scheduling;
	}

	/// <summary>
	/// 0 while stopped.
	/// </summary>
	public double Value { get; protected set; }

	public double TimeToValue(double time)
	{
		return time / timePerCycle;
	}

	/// <summary>
	/// The callback runs once a cycle, from the first beat on, when Value passes value (taken
	/// within the cycle, so 1.25 means a quarter into the cycle).
	/// </summary>
	public void AddRhythmEvent(double value, RhythmEvent callback)
	{
		AddTrigger(new Trigger { Point = Fraction(value), FiresInLeadIn = false, Event = callback });
	}

	/// <summary>
	/// Plays the sound on every beat at value; it starts LeadInTime early, in the lead-in cycle too.
	/// </summary>
	public void RegisterSound(double value, Sound sound)
	{
		AddTrigger(new Trigger
		{
			Point = Fraction(value - TimeToValue(sound.LeadInTime)),
			FiresInLeadIn = true,
			Event = (passedValue, newValue, beatStartDSPTime, currentDSPTime) =>
			{
				if (scheduling == SchedulingType.Scheduled)
				{
					sound.Source.PlayScheduled(startDSPTime + (passedValue + TimeToValue(sound.LeadInTime)) * timePerCycle);
				}
				else
				{
					sound.Source.Play();
				}
			}
		});
	}

	/// <summary>
	/// Starts with one cycle of lead-in and returns the audio-clock time of the first beat.
	/// </summary>
	public double StartRhythm()
	{
		startDSPTime = AudioSettings.dspTime + timePerCycle;
		stopValue = double.MaxValue;
		isRunning = true;
		lastValue = -1.0;
		Value = -1.0;
		return startDSPTime;
	}

	/// <summary>
	/// Stops at the end of the current cycle and of extraCycles more; the rest of the current
	/// cycle's events still fire.
	/// </summary>
	public void StopRhythm(int extraCycles)
	{
		if (isRunning)
		{
			stopValue = System.Math.Floor(Value) + 1 + extraCycles;
		}
	}

	/// <summary>
	/// Moves Value to the audio clock and fires what it passed, in order.
	/// </summary>
	public void UpdateRhythm()
	{
		if (!isRunning)
		{
			return;
		}
		double now = AudioSettings.dspTime;
		double newValue = System.Math.Min((now - startDSPTime) / timePerCycle, stopValue);
		Value = newValue;
		for (double cycle = System.Math.Floor(lastValue); cycle <= System.Math.Floor(newValue); cycle++)
		{
			foreach (Trigger trigger in new List<Trigger>(triggers))
			{
				double point = cycle + trigger.Point;
				if (point > lastValue && point <= newValue && point < stopValue && (cycle >= 0 || trigger.FiresInLeadIn))
				{
					trigger.Event(point, newValue, startDSPTime + cycle * timePerCycle, now);
				}
			}
		}
		lastValue = newValue;
		if (newValue >= stopValue)
		{
			isRunning = false;
			Value = 0;
		}
	}

	/// <summary>
	/// Triggers are kept in cycle order, so those passed in one update fire in order.
	/// </summary>
	protected void AddTrigger(Trigger trigger)
	{
		triggers.Add(trigger);
		triggers.Sort((a, b) => a.Point.CompareTo(b.Point));
	}

	protected static double Fraction(double value)
	{
		return value - System.Math.Floor(value);
	}
}
