/*
 * Sets up and checks activation and trial state under the current user's Software\io\NickVersion
 * key. registerKeys goes through IoRegistry, which creates that key and the sn value, so it must
 * run before getRegistry. getRegistry opens the same path with OpenSubKey and reads sn. When the
 * serial fails validation, a build-and-ticks stamp stored in the key is compared with the current
 * time to set expired, or to put a remaining-days message in expires. traceStartup checks the
 * updater's file description and then starts it.
 */
using System;
using Microsoft.Win32;
using System.Windows;

namespace WelroNex.AppCore
{
    public class IoRegistryProvider
    {
        public static bool expired = false;
        public static bool activated = false;
        public static string expires = "";
        public static RegistryKey rgTsfs = null;
        public static NorsaNia.SerialView serialForm;

        public static void registerKeys()
        {
            // Load writes the default "0" only when a value is absent, so existing serial and
            // email values are kept.
            IoRegistry.Load("sn", "0");
            IoRegistry.Load("email", "0");
        }

        public static void getRegistry(string build)
        {
            rgTsfs = Registry.CurrentUser.OpenSubKey("Software").OpenSubKey("io").OpenSubKey(IoAppSettings.NickVersion, true);
            serialForm = new NorsaNia.SerialView();

            rgTsfs.SetValue("lunch_path", AppDomain.CurrentDomain.BaseDirectory);

            // A valid serial sets activated and skips the trial logic, so expired stays false and
            // expires stays empty.
            if (serialForm.ChkSerial(rgTsfs.GetValue("sn").ToString()) == true)
            { activated = true; Console.WriteLine("REGISTRED"); }
            else
            {
                Console.WriteLine("NOT REGISTRED");

                bool tryTime = true;

                string testRegistry;

                try
                {

                    testRegistry = rgTsfs.GetValue("on_ts_fs").ToString();

                    // The stamp is a four-digit build, a colon, then ticks. If the value is
                    // missing or cannot be parsed, or its build is lower than the current one, the
                    // stamp is rewritten. For example, a stored 0412 with build 0415 gives 412 <
                    // 415, which resets the trial.
                    if (Convert.ToInt16(testRegistry.Substring(0, 4)) < Convert.ToInt16(build))
                        tryTime = false;

                }
                catch
                {
                    tryTime = false;
                }

                if (tryTime == false)
                {
                    rgTsfs.SetValue("on_ts_fs", build + ":" + DateTime.Now.Ticks);

                    Console.WriteLine("write: " + rgTsfs.GetValue("on_ts_fs"));

                    // Flush commits the new stamp to the registry store straight away.
                    rgTsfs.Flush();
                }

                string readReg = rgTsfs.GetValue("on_ts_fs").ToString();

                int regBuild = Convert.ToInt32(readReg.Substring(0, 4));
                // Substring(5) skips the four build digits and the colon, so build must be exactly
                // four characters for both parts to parse.
                long withdrawedDate = Convert.ToInt64(readReg.Substring(5, readReg.Length - 5));

                long differenceBetweenDates = DateTime.Now.Ticks - withdrawedDate;

                // The elapsed ticks are read as a date counted from year 1. Day is only meaningful
                // while less than a month has passed.
                DateTime dt = new DateTime(differenceBetweenDates);
                Console.WriteLine("day: " + dt.Day);

                DateTime d1 = new DateTime(differenceBetweenDates);
                DateTime d2 = new DateTime(0);

                // Seven days expressed as ticks, used as the trial length.
                d2 = d2.AddDays(7);

                Console.WriteLine(d1.Ticks.ToString() + " - " + d2.Ticks.ToString());
                Console.WriteLine(d1.ToString() + " - " + d2.ToString());

                double a = d1.Ticks;
                double b = d2.Ticks;

                // Expiry starts once the elapsed time exceeds seven days. For example, after 3
                // days d1.Day is 4, so expires reads 4 days remaining.
                if (a > b)
                {
                    Console.WriteLine("EXPIRED");
                    expired = true;
                }
                else
                {
                    Console.WriteLine("NOT !!!!! EXPIRED");
                    // Day is the elapsed days plus one, so the first day leaves 7.
                    expires = Convert.ToString(8 - d1.Day) + " days\nremaining";
                }
            }
        }

        public static void traceStartup(string build)
        {
            try
            {
                var fi = System.Diagnostics.FileVersionInfo.GetVersionInfo(AppDomain.CurrentDomain.BaseDirectory + @"IoUpdate.exe");
                // A missing file, unreadable version info or a different description all lead to
                // the same message, and each sets shutDown.
                if (fi.FileDescription != "welroNex Live Update")
                { MessageBox.Show("Filesystem has been modified. You have to reinstall " + IoAppSettings.Product + ". You can download the latest version at http://www.vendor.example/", "Critical error"); IoAppSettings.shutDown = true;  }
            }
            catch
            { MessageBox.Show("Filesystem has been modified. You have to reinstall " + IoAppSettings.Product + ". You can download the latest version at http://www.vendor.example/", "Critical error"); IoAppSettings.shutDown = true; }

            // The updater is started even when shutDown was just set. A failure to start it is
            // ignored, so startup continues.
            try
            {
                System.Diagnostics.Process p = new System.Diagnostics.Process();
                
                p.StartInfo.FileName = System.AppDomain.CurrentDomain.BaseDirectory + "\\IoUpdate.exe";
                p.StartInfo.Arguments = IoAppSettings.NickVersion + " " + IoAppSettings.Build + " false";
                p.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
                p.StartInfo.UseShellExecute = true;
                
                p.Start();
                
            }
            catch
            {}
        }

    }
}
