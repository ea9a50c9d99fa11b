/*
 * Holds process-wide static settings that other classes share: product identity strings set at
 * runtime, a shutdown flag, a startup flag and the UI image folder.
 */
using System;

namespace WelroNex.AppCore
{
    public class IoAppSettings
    {
        static string nickVersion = "on09";
        /// <summary>
        /// traceStartup sets this when the updater check fails.
        /// </summary>
        public static bool shutDown = false;
        public static bool bStartUp = false;
        public static string imgPath = System.AppDomain.CurrentDomain.BaseDirectory + "\\ui\\default\\";

        public static string Build
        { get; set; }
        public static string Version
        { get; set; }
        public static string Release
        { get; set; }
        public static string ReleaseDate
        { get; set; }
        public static string Product
        { get; set; }
        public static string Nick
        { get; set; }
        /// <summary>
        /// This value names the registry subkey used by IoRegistry and IoRegistryProvider.
        /// </summary>
        public static string NickVersion
        {
            get { return nickVersion; }
            set
            {
                nickVersion = value;
            }
        }
    }
}
