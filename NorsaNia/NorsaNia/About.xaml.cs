/*
 * Shows the product name, version, release and release date in a glass-style window, and its three
 * buttons hand off to outside programs: two open web pages through the shell, and one starts the
 * updater executable in the program folder. Dispose releases the named controls before the base
 * window.
 */
using System;
using System.Windows;
using WelroNex.AppCore;
using System.Diagnostics;

namespace NorsaNia
{
    /// <summary>
    /// Interaction logic for About.xaml
    /// </summary>
    public partial class About : WelroNex.WPF.Gui.IoWPFGlassWnd
    {
        protected override void Dispose()
        {
            btnWeb.Dispose();
            btnUninstall.Dispose();
            btnUpdate.Dispose();
            l1.Dispose();
            l2.Dispose();
            lur.Dispose();
            lcv.Dispose();
            l7.Dispose();

            base.Dispose();
        }

        public About()
        {
            InitializeComponent();
            // Title and labels are built from the static IoAppSettings values, so those must be
            // assigned before this window is constructed; otherwise C# concatenation treats the
            // null strings as empty and only the literal parts show.
            this.Title = "About " + IoAppSettings.Product + " " + IoAppSettings.Version;
            lcv.Content = IoAppSettings.Product + " " + IoAppSettings.Version + " " + IoAppSettings.Release;
            lur.Content = IoAppSettings.ReleaseDate;
        }

        private void btnUninstall_Click(object sender, RoutedEventArgs e)
        {
            Process p = new Process();
            // UseShellExecute true lets the shell open the URL with its default handler, because a
            // URL cannot be started directly as an executable.
            p.StartInfo.FileName = @"http://www.vendor.example/index.php?link=uninstall_on";
            p.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
            p.StartInfo.UseShellExecute = true;
            p.Start();
        }

        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            Process p = new Process();

            p.StartInfo.FileName = System.AppDomain.CurrentDomain.BaseDirectory + "\\IoUpdate.exe";
            // The third argument is true here; traceStartup starts the same updater at startup
            // with false in that position.
            p.StartInfo.Arguments = IoAppSettings.NickVersion + " " + IoAppSettings.Build + " true";
            p.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
            // With UseShellExecute false, the executable path is started directly.
            p.StartInfo.UseShellExecute = false;
            p.Start();
        }

        private void btnWeb_Click(object sender, RoutedEventArgs e)
        {
            Process p = new Process();
            p.StartInfo.FileName = @"http://www.vendor.example/index.php?link=products";
            p.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
            p.StartInfo.UseShellExecute = true;
            p.Start();
        }


    }
}
