/*
 * Static hooks for the lights switching off or on and the alarm clock changing state.
 */
namespace Events
{
	public class EnvironmentEvents
	{
		public static LightsOffEvent OnLightsOff;
		public static LightsOffEvent OnLightsOn;
		public static AlarmClockChangeEvent OnAlarmClockChange;

		public delegate void LightsOffEvent(bool initialState);
		public delegate void LightsOnEvent(bool initialState);
		public delegate void AlarmClockChangeEvent(bool on);
	}
}
