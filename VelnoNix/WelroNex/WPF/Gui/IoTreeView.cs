using System.Windows.Controls;

namespace WelroNex.WPF.Gui
{
  public class IoTreeView : TreeView
  {
    public IoTreeView()
    {
      // Static event, so this handler is registered only while the tree view is loaded.
      Loaded += (s, e) => { IoWPFPreferences.ColorsChanged += IoGfxPreferences_ColorControlChanged; InvalidateVisual(); };
      Unloaded += (s, e) => IoWPFPreferences.ColorsChanged -= IoGfxPreferences_ColorControlChanged;
    }

    void IoGfxPreferences_ColorControlChanged(object sender, System.EventArgs e)
    {
      InvalidateVisual();
    }
  }
}
