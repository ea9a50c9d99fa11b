using System.Windows.Controls;

namespace WelroNex.WPF.Gui
{
  public class IoTreeView : TreeView
  {
    public IoTreeView()
    {
      // Static event, so this handler stays registered until it is removed.
      IoWPFPreferences.ColorsChanged += IoGfxPreferences_ColorControlChanged;
    }

    void IoGfxPreferences_ColorControlChanged(object sender, System.EventArgs e)
    {
      InvalidateVisual();
    }
  }
}
