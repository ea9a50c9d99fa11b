/*
 * A TextBox that takes its foreground and border brushes from IoWPFPreferences, reapplying them
 * whenever that class raises ColorsChanged, until Dispose removes that handler. When
 * FoundHighlight is set to a non-empty string, rendering paints a rounded highlight over the whole
 * box and a second rounded highlight over the first match of that string in the text.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WelroNex.WPF.Gui
{
  public class IoWPFControlTextBox : TextBox, IStringHighlightable, IDisposable
  {
    #region Fields
    /// <summary>
    /// Mirrors whether foundHighlight is non-empty, so OnRender does not have to test the string
    /// each time.
    /// </summary>
    private bool drawHighlight;
    private FormattedText ft;
    private string foundHighlight;
    #endregion Fields

    #region Methods
    public void Dispose()
    {
      IoWPFPreferences.ColorsChanged -= IoWPFPreferences_ColorsChanged;
      this.Foreground = null;
      this.Background = null;
      this.BorderBrush = null;
    }
    #endregion Methods

    #region Properties
    public String FoundHighlight
    {
      get { return foundHighlight; }
      // Only a real change stores the value and triggers a redraw; setting null or "" turns the
      // highlight off.
      set
      {
        if (value != foundHighlight)
        {
          foundHighlight = value;
          if (!string.IsNullOrEmpty(foundHighlight))
            drawHighlight = true;
          else
            drawHighlight = false;
          this.InvalidateVisual();
        }
      }
    }

    /// <summary>
    /// Hides TextBox.Text behind a getter only, so code holding this type cannot assign it; through
    /// a TextBox reference the base setter is still reachable.
    /// </summary>
    new public String Text
    {
      get { return base.Text; }
    }
    #endregion Properties

    #region Constructors
    public IoWPFControlTextBox()
    {
      setColors();
      IoWPFPreferences.ColorsChanged += new EventHandler(IoWPFPreferences_ColorsChanged);
    }

    private void IoWPFPreferences_ColorsChanged(object sender, EventArgs e)
    {
      setColors();
    }

    private void setColors()
    {
      this.Foreground = IoWPFPreferences.ColorControlFgr;
      this.BorderBrush = IoWPFPreferences.ColorControlFgr;
      this.InvalidateVisual();
    }
    #endregion Constructors

    #region Rendering
    /// <summary>
    /// The base content is drawn first and the highlight drawing follows it.
    /// </summary>
    protected override void OnRender(DrawingContext dc)
    {
      base.OnRender(dc);

      if (drawHighlight && (Text != null))
      {
        dc.DrawRoundedRectangle(IoWPFPreferences.BrushHighlight, null,
           new Rect(0, 0, this.ActualWidth, this.ActualHeight), 5, 5);

        // Only the text is lowercased and the term is used as given, so "Hello" with "ell" gives
        // 1, while "Ell" finds no match and only the box-wide highlight is drawn.
        int inx = Text.ToLower().IndexOf(foundHighlight);
        if (inx > -1)
        {
          ft = new FormattedText(Text.ToString(), CultureInfo.CurrentCulture, this.FlowDirection,
              new Typeface(this.FontFamily, this.FontStyle, this.FontWeight, this.FontStretch),
              this.FontSize, this.Foreground);
          // Limiting the layout to the box size and trimming with an ellipsis makes the measured
          // text wrap and cut as it would inside the box; BuildHighlightGeometry can then return
          // null for a range that is not laid out, which is checked below.
          ft.MaxTextHeight = this.ActualHeight;
          ft.MaxTextWidth = this.ActualWidth;
          ft.Trimming = TextTrimming.CharacterEllipsis;

          // The match rectangle is measured from the padding corner, so it lines up with the text
          // inside the padding.
          Geometry geometry = ft.BuildHighlightGeometry(new Point(this.Padding.Left, this.Padding.Top), inx, foundHighlight.Length);
          if (geometry != null)
          {
            Rect bounds = geometry.Bounds;
            dc.DrawRoundedRectangle(IoWPFPreferences.BrushHighlight1, null, bounds, 5, 5);
          }
        }
      }
    }
    #endregion Rendering
  }
}
