/// <summary>
/// Offers a key-value preference API in which every setter and DeleteKey do nothing and every
/// getter returns a fixed value: zero, null or false, whatever the key or default.
/// </summary>
public static class XboxOnePlayerPrefs {

	public static void SetFloat(string key, float value) {
	}

	public static void SetInt(string key, int value) {
	}

	public static float GetFloat(string key) {
		return 0;
	}

	public static int GetInt(string key) {
		return 0;
	}

	public static void DeleteKey(string key) {
	}

	public static void SetString( string key, string value ) {
	}

	public static string GetString( string key ) {
		return GetString( key, null );
	}

	public static string GetString( string key, string defaultValue ) {
		return null;
	}

	public static bool HasKey( string key ) {
		return false;
	}
}
