/*
 * Keeps a static list of recovery entries, which handlers of OnRecoverData fill in when
 * InvokeOnRecoverData raises the event with a null sender and null arguments.
 */
using System;
using System.Collections.Generic;

namespace CrashHandler
{
    public class CrashRecoverData
    {
        public string Message { get; set; }
        public string Group { get; set; }
        public string Action { get; set; }
    }
    public class CrashRecoverSystem
    {
        public static event EventHandler OnRecoverData;
        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        public static void InvokeOnRecoverData() { if (OnRecoverData != null) OnRecoverData(null, null); }
		public static List<CrashRecoverData> RecoverData = new List<CrashRecoverData>();
    }
}
