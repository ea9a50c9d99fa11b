using Microsoft.Win32;

namespace WelroNex.AppCore
{
    /// <summary>
    /// Reads and writes values under Software\io\&lt;NickVersion&gt; for the current user, through
    /// one cached key.
    /// </summary>
    public class IoRegistry
    {
        private static RegistryKey rKey;

        /// <summary>
        /// Returns false instead of throwing when the write fails.
        /// </summary>
        public static bool Save(string key, object value)
        {
            if (rKey == null)
                setRKey();

            try
            {
                rKey.SetValue(key, value);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// A missing or unreadable value is replaced by defaultValue, so every Load also creates
        /// the value.
        /// </summary>
        public static object Load(string key, object defaultValue)
        {
            if (rKey == null)
                setRKey();

            object retVal = null;

            try
            {
                retVal = rKey.GetValue(key);

                if (retVal == null)
                {
                    rKey.SetValue(key, defaultValue);
                    return defaultValue;
                }
                else
                    return retVal;

            }
            catch
            {
                // The fallback write is not guarded, so a failure here still throws.
                rKey.SetValue(key, defaultValue);
                return defaultValue;
            }
        }

        /// <summary>
        /// Opens the subkey with write access; Software\io is created when the account has none.
        /// If the subkey is missing, it is created and then opened again through the recursive call.
        /// </summary>
        private static void setRKey()
        {
            rKey = Registry.CurrentUser.CreateSubKey("Software").CreateSubKey("io").OpenSubKey(IoAppSettings.NickVersion, true);
            if (rKey == null)
            {
                rKey = Registry.CurrentUser.OpenSubKey("Software").OpenSubKey("io", true).CreateSubKey(IoAppSettings.NickVersion);
                setRKey();
            }
        }
    }
}
