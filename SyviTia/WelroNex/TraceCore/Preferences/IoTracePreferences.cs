namespace WelroNex.TraceCore.Preferences {
	/// <summary>
	/// Shared settings read as static fields; speeds are chart axis limits.
	/// </summary>
	public class IoTracePreferences {
		// Window
		public static bool formOnTop = true;
		public static bool formMinStart = false;
		public static bool formMinAlways = false;
		// Components
		public static bool bReflections = false;	// Draw reflections on areas
		// Live views
		public static bool bAutoSpeed = true;	// Automatically adjust speed scale
		public static bool bAutoSelect = true;	// Automatically select NIC
		public static bool bLockSpeed = true;	// Lock chart speed axis
		public static bool bCpuUpload = true;
		public static double lineSpeed = 1000;
		public static double upSpeed = 1000;
		// Timings and timelines
		public static int refreshSpeed = 2;
		public static double autoLineSpeed = 1;
		public static double autoUpSpeed = 1;
	}
}
