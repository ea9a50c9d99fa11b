/*
 * Shows a status overlay by running a separate executable from the application's startup folder,
 * keeping at most one handle in a static field. ShowStatus kills and disposes any previous
 * process, then starts a new one with a status argument at below-normal priority; StopStatus only
 * kills it. Every step sits in an empty catch, so failures are silent.
 */
using System.Diagnostics;
using System.Windows.Forms;

namespace WelroNex.WPF.Gui
{
  public class IoConnectionManager
  {
    private static Process myProcess;

    public static void ShowStatus(Status status)
    {
      try
      {
        // On the first call myProcess is still null, and Kill also throws once the process has
        // exited; both cases are swallowed here.
        myProcess.Kill();
      }
      catch { }
      try
      {
        // The previous overlay's handle is released before a new one is started.
        if (myProcess != null) myProcess.Dispose();
        myProcess = new Process();
        myProcess.StartInfo.FileName = Application.StartupPath + "\\IoWPFStatusOverlay.exe";
        myProcess.StartInfo.Arguments = buildArguments(status);
        myProcess.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
        myProcess.StartInfo.UseShellExecute = false;

        myProcess.Start();
        // PriorityClass can only be set once the process is running, so this must follow Start.
        myProcess.PriorityClass = ProcessPriorityClass.BelowNormal;
      }
      catch { }
    }

    public static void StopStatus(Status status)
    {
      try
      {
        myProcess.Kill();
      }
      catch { }
    }

    private static string buildArguments(Status status)
    {
      // Each argument is a display word followed by a '#' code; unmatched values return an empty
      // string and the overlay starts with no arguments.
      switch (status)
      {
        case Status.Undefined:
          return "Wait #99555555";
        case Status.Connecting:
          return "Connecting #99012F53";
        case Status.Save:
          return "Save #991E5301";
        case Status.Delete:
          return "Delete #99530101";
        case Status.Load:
          return "Load #9901534E";
        case Status.Deploy:
          return "Deploy #9901533B";
        case Status.Undeloy:
          return "Un-Deploy #99530101";
        case Status.Open:
          return "Open #99534801";
        case Status.Initialize:
          return "Initialize #99000000";
        case Status.LoadingData:
          return "Loading-Data #99000000";
        case Status.ComparingData:
          return "Comparing-Data #99000000";
      }
      return "";
    }

    public enum Status : sbyte
    {
      Undefined,
      Connecting,
      Save,
      Delete,
      Load,
      Deploy,
      Undeloy,
      Open,
      Initialize,
      LoadingData,
      /// <summary>
      /// The explicit 16 leaves sbyte values 10 to 15 unnamed, and casting one of them here yields
      /// the empty argument.
      /// </summary>
      ComparingData = 16
    }
  }
}
