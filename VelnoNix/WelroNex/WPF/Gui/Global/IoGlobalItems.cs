/*
 * Holds one process-wide drag item that any code can read or replace.
 */
using System.Windows;
using System.Windows.Controls;
using WelroNex.WPF.Gfx;

namespace WelroNex.WPF.Gui.Global
{
  public class IoGlobalItems
  {
    public static IoWPFDragItem WPFDragItem;
  }
}
