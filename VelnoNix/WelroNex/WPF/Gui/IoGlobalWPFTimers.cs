/*
 * Shares three System.Timers.Timer instances ticking every 20, 500 and 1000 ms, each created and
 * started on the first get. A setter replaces the cached instance, and assigning null makes the
 * next get build a fresh one. Their Elapsed events run on thread-pool threads, so WPF subscribers
 * must marshal to the dispatcher.
 */
using System.Timers;

namespace WelroNex.WPF.Gui
{
  public class IoGlobalWPFTimers
  {
    private static Timer timer20;
    public static Timer Timer20
    {
      get
      {
        if (timer20 == null)
        {
          timer20 = new Timer();
          timer20.Interval = 20;
          timer20.Enabled = true;
        }
        return timer20;
      }
      set { timer20 = value; }
    }

    private static Timer timer500;
    public static Timer Timer500
    {
      get
      {
        if (timer500 == null)
        {
          timer500 = new Timer();
          timer500.Interval = 500;
          timer500.Enabled = true;
        }
        return timer500;
      }
      set { timer500 = value; }
    }

    private static Timer timer1000;
    public static Timer Timer1000
    {
      get
      {
        if (timer1000 == null)
        {
          timer1000 = new Timer();
          timer1000.Interval = 1000;
          timer1000.Enabled = true;
        }
        return timer1000;
      }
      set { timer1000 = value; }
    }
  }
}
