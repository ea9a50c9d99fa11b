// Stand-in for the vendor's live-update program IoUpdate.exe. The program starts it with
// "<NickVersion> <Build> <true|false>"; there is no update server here, so it checks nothing and
// exits. Started with "true" (from About or the menu) it says so in a window, with "false" (at
// start) it shows nothing.
using System.Windows.Forms;

namespace IoUpdate
{
    static class Program
    {
        static void Main(string[] args)
        {
            if (args.Length == 3 && args[2] == "true")
                MessageBox.Show("No update server is available for " + args[0] + ", build " + args[1] + ".", "Live Update");
        }
    }
}
