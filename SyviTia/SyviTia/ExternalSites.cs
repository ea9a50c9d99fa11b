/*
 * Starts external targets for the application. Three methods pass a web address to the shell, one
 * runs an updater executable from the application's base directory with version arguments, and
 * three open new windows. Each process launch swallows any exception, so a failed start returns
 * quietly to the caller. The window openers have no such catch.
 */
using System;
using System.Diagnostics;
using WelroNex.WPF.Gui;
using WelroNex.AppCore;
using System.Windows.Controls;

namespace SyviTia {
	public class ExternalSites {
		/* External sites */
		public static void OpenShop() {
			try {
				Process p = new Process();
				p.StartInfo.FileName = "http://www.vendor.example/index.php?link=shop";
				p.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
				// With shell execute on, the address is opened by the system's registered handler.
				// With it off, Process.Start would treat the address as a file to run.
				p.StartInfo.UseShellExecute = true;
				p.Start();
			} catch { }
		}
		public static void OpenForum() {
			try {
				Process p = new Process();
				p.StartInfo.FileName = "http://www.vendor.example/index.php?link=forum";
				p.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
				p.StartInfo.UseShellExecute = true;
				p.Start();
			} catch { }
		}
		public static void OpenWeb() {
			try {
				Process p = new Process();
				p.StartInfo.FileName = "http://www.vendor.example/index.php?link=products";
				p.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
				p.StartInfo.UseShellExecute = true;
				p.Start();
			} catch { }
		}
		public static void OpenIoUpdate() {
			try {
				Process p = new Process();
				p.StartInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + "\\IoUpdate.exe";
				// These are three space-separated tokens: the version, the build and the literal
				// true.
				p.StartInfo.Arguments = IoAppSettings.NickVersion + " " + IoAppSettings.Build + " true";
				p.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
				// Shell execute is off, so the executable at the built path is started directly.
				p.StartInfo.UseShellExecute = false;
				p.Start();
			} catch { }
		}
		public static void OpenAbout() {
			NorsaNia.About wnd = new NorsaNia.About();
			wnd.Show();
		}
		public static void OpenSerial() {
			NorsaNia.WndSerial wnd = new NorsaNia.WndSerial();
			wnd.Show();
		}
		public static void OpenAd() {
			IoWPFGlassWnd wnd = new IoWPFGlassWnd();
			wnd.Width = 530;
			wnd.Height = 300;
			// The glass window is sized 530 by 300, and its whole content is a browser loading one
			// fixed page.
			wnd.Content = new WebBrowser() { Source = new Uri("http://www.vendor.example/ioad.php") };
			wnd.Show();
		}
	}
}
