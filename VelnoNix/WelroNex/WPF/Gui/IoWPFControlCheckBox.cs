/*
 * Checkbox that takes its foreground and border colors from IoWPFPreferences and reapplies them
 * whenever ColorsChanged is raised. It can also mark search text inside its label. A non-empty
 * FoundHighlight makes OnRender paint a rounded background, then a second rounded box over the
 * first match, and Dispose detaches the color handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WelroNex.WPF.Gui {
  public class IoWPFControlCheckBox : CheckBox, IStringHighlightable, IDisposable {

    /// <summary>
    /// The subscription made in the constructor holds a reference to this control until it is
    /// removed here.
    /// </summary>
    public void Dispose() {
      IoWPFPreferences.ColorsChanged -= new EventHandler(IoWPFPreferences_ColorsChanged);
      this.Foreground = null;
      this.Background = null;
      this.BorderBrush = null;
    }

    bool drawHighlight = false;
    FormattedText ft;
    string foundHighlight;

    public string FoundHighlight {
      get {
        return foundHighlight;
      }
      set {
        // Assigning the same value does nothing. Any change sets drawHighlight from whether the
        // new value is non-empty, then forces a repaint.
        if (value != foundHighlight) {
          foundHighlight = value;
          if (!string.IsNullOrEmpty(foundHighlight)) {
            drawHighlight = true;
          } else {
            drawHighlight = false;
          }
          this.InvalidateVisual();
        }
      }
    }

    public string Text {
      get {
        return this.Content.ToString();
      }
    }

    public IoWPFControlCheckBox() {
      setColors();
      IoWPFPreferences.ColorsChanged += new EventHandler(IoWPFPreferences_ColorsChanged);
    }

    void IoWPFPreferences_ColorsChanged(object sender, EventArgs e) {
      setColors();
    }

    private void setColors() {
      this.Foreground = IoWPFPreferences.ColorControlFgr;
      this.BorderBrush = IoWPFPreferences.ColorControlFgr;
      this.InvalidateVisual();
    }

    protected override void OnRender(System.Windows.Media.DrawingContext dc) {
      base.OnRender(dc);

      if (drawHighlight && this.Content != null) {
        dc.DrawRoundedRectangle(IoWPFPreferences.BrushHighlight, null, new Rect(0, 0, this.ActualWidth, this.ActualHeight), 5, 5);
        // Content is lowercased before the search while foundHighlight is used as given, so only a
        // lowercase highlight can match. For example, content "Show Hidden" and highlight "hid"
        // give idx 5.
        int idx = this.Content.ToString().ToLower().IndexOf(foundHighlight);
        if (idx > -1) {
          // The text is laid out with the control's own font, size and foreground, limited to its
          // actual size with ellipsis trimming. The match geometry is measured from the Padding
          // corner.
          ft = new FormattedText(this.Content.ToString(), System.Globalization.CultureInfo.CurrentCulture, this.FlowDirection, 
            new Typeface(this.FontFamily, this.FontStyle, this.FontWeight, this.FontStretch), this.FontSize, this.Foreground);

          ft.MaxTextHeight = this.ActualHeight;
          ft.MaxTextWidth = this.ActualWidth;
          ft.Trimming = TextTrimming.CharacterEllipsis;
          
          var myGeometry = ft.BuildHighlightGeometry(new Point(this.Padding.Left, this.Padding.Top), idx, foundHighlight.Length);
          // BuildHighlightGeometry can return null when the range yields no shape, so the inner
          // box is drawn only for a real geometry.
          if (myGeometry != null) {
            var b = myGeometry.Bounds;
            dc.DrawRoundedRectangle(IoWPFPreferences.BrushHighlight1, null, b, 5, 5);
          }
        }
      }
    }
  }
}
