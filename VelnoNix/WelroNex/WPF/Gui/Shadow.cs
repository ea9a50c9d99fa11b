/*
 * A strip 7 units high that is filled across its full width. A Top alignment uses
 * BrushShadowInvers from IoWPFPreferences; Bottom, Center and Stretch use BrushShadow. Changing
 * the alignment redraws the strip.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace WelroNex.WPF.Gui
{
  public class Shadow : FrameworkElement
  {
    #region Events
    private VerticalAlignment verticalShadowAlignment = VerticalAlignment.Bottom;

    [DefaultValue(VerticalAlignment.Bottom)]
    public VerticalAlignment VerticalShadowAlignment
    {
      get { return verticalShadowAlignment; }
      set
      {
        verticalShadowAlignment = value;
        this.InvalidateVisual();
      }
    }
    #endregion Events

    #region Constructors
    public Shadow()
    {
      // The drawn rectangle is always 7 high, so this matches the strip's layout height to it.
      Height = 7;
    }
    #endregion Constructors

    #region Rendering
    protected override void OnRender(DrawingContext dc)
    {
      switch (verticalShadowAlignment)
      {
        case VerticalAlignment.Top:
          dc.DrawRectangle(IoWPFPreferences.BrushShadowInvers, null, new Rect(0, 0, ActualWidth, 7));
          break;
        case VerticalAlignment.Stretch:
        case VerticalAlignment.Bottom:
        case VerticalAlignment.Center:
          dc.DrawRectangle(IoWPFPreferences.BrushShadow, null, new Rect(0, 0, ActualWidth, 7));
          break;
      }
    }
    #endregion Rendering
  }
}
