/*
 * Draws a separator entirely in OnRender, with Template null so the default look is gone,
 * according to SeparatorType. End draws only a top line. Start draws an open-topped box from y 5
 * downward with a faint fill and an optional centered, outlined header. Full draws both; any other
 * value draws nothing.
 */
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WelroNex.WPF.Gui
{
  public class IoWPFSeparator : Separator
  {
    private string header = null;
    private SeparatorType separatorType;

    public static Pen pen = new Pen(Brushes.SlateGray, 1.0).GetAsFrozen() as Pen;
    public static SolidColorBrush brush = new SolidColorBrush(Color.FromArgb(17, 0, 0, 0)).GetAsFrozen() as SolidColorBrush;
    
    [Category(" IO Design")]
    [Browsable(true)]
    public string Header
    {
      get { return this.header; }
      set
      {
        this.header = value;
        this.InvalidateVisual();
      }
    }

    [Category(" IO Design")]
    [Browsable(true)]
    public SeparatorType SeparatorType
    {
      get { return this.separatorType; }
      set
      {
        this.separatorType = value;
        // Only End changes the height, to 3, leaving room for the single top line; switching to
        // another type keeps that height.
        if (value == SeparatorType.End)
          this.Height = 3;
        this.InvalidateVisual();
      }
    }


    public IoWPFSeparator()
      : base()
    {
      this.Height = 20;
      this.Template = null;
    }

    private Point labelPosition;
    private FormattedText ft;

    protected override void OnRender(DrawingContext dc)
    {
      if (this.SeparatorType == SeparatorType.Full || this.SeparatorType == SeparatorType.End)
        dc.DrawLine(pen, new Point(0, 0), new Point(this.ActualWidth, 0));
      if (this.SeparatorType == SeparatorType.Full || this.SeparatorType == SeparatorType.Start)
      {
        // Both side lines reach one unit past ActualHeight. The fill below starts at y 5 with
        // height ActualHeight - 3, so for height 20 it covers y 5 to 22.
        dc.DrawLine(pen, new Point(0, 5), new Point(0, this.ActualHeight + 1));
        dc.DrawLine(pen, new Point(this.ActualWidth, 5), new Point(this.ActualWidth, this.ActualHeight + 1));
        dc.DrawLine(pen, new Point(0, 5), new Point(this.ActualWidth, 5));
        dc.DrawRectangle(brush, null, new Rect(0, 5, this.ActualWidth, this.ActualHeight - 3));
        if (!string.IsNullOrEmpty(header))
        {
          // This FormattedText is only measured for positioning; the visible text comes from
          // DrawTextOutlined.
          ft = new FormattedText(header, CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight,
            IoWPFPreferences.fontBold, 12, Brushes.Black);
          // Centers the header in the area below y 5. Example: width 200, text width 60 and height
          // 14 in a height of 20 give x 70 and y 7.5 - 7 + 5 = 5.5.
          labelPosition = new Point(ActualWidth * 0.5 - ft.Width * 0.5, (ActualHeight - 5) * 0.5 - ft.Height * 0.5 + 5);
          dc.DrawTextOutlined(header, IoWPFPreferences.fontBold, 12, labelPosition, Brushes.Black, Brushes.White);
        }
      }
    }
  }
}
