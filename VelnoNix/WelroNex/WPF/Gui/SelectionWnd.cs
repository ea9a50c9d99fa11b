/*
 * Paints a translucent selection rectangle with a more opaque outline in the same hue. It is sized
 * by the explicitly set Width and Height rather than the laid-out size.
 */
using System.Windows;
using System.Windows.Media;

namespace WelroNex.WPF.Gui
{
  public class SelectionWnd : FrameworkElement
  {
    private static SolidColorBrush bkg = new SolidColorBrush(Color.FromArgb(102, 0, 136, 187));
    private static SolidColorBrush border = new SolidColorBrush(Color.FromArgb(170, 0, 136, 187));

    protected override void OnRender(DrawingContext dc)
    {
      dc.DrawRectangle(bkg, null, new Rect(0, 0, Width, Height));
      dc.DrawRectangeStorke(new Rect(0, 0, Width, Height), border, 1.0);
    }
  }
}
