/*
 * Draws a fixed-height header label over a filled shape whose two rounded corners depend on
 * ContextOrder. Setting Text or ContextOrder only invalidates the visual. Each render rebuilds the
 * text and the geometry from ActualWidth and ActualHeight, fills the shape twice and draws the
 * text centered on top.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace WelroNex.WPF.Gui.ContextMenus
{
  public class ContextHeader : FrameworkElement
  {
    private string text = "-";
    private ContextOrder contextOrder;

    public static Typeface fontBold = new Typeface(new FontFamily("Arial"),
      FontStyles.Normal, FontWeights.Bold, FontStretches.Normal);

    /// <summary>
    /// Vertical black gradient from alpha 70 at the top to 100 at the bottom, frozen so one static
    /// instance can be shared by every header.
    /// </summary>
    internal static LinearGradientBrush brushDarkBkg = new LinearGradientBrush
    {
      GradientStops = { new GradientStop(Color.FromArgb(70, 0, 0, 0), 0.0).GetAsFrozen() as GradientStop,
                        new GradientStop(Color.FromArgb(100, 0, 0, 0), 1.0).GetAsFrozen() as GradientStop },
      StartPoint = new Point(0, 0),
      EndPoint = new Point(0, 1)
    }.GetAsFrozen() as LinearGradientBrush;

    [Category(" IO Design")]
    public ContextOrder ContextOrder
    {
      get { return this.contextOrder; }
      set
      {
        this.contextOrder = value;
        this.InvalidateVisual();
      }
    }

    [Category(" IO Design")]
    public String Text
    {
      get { return this.text; }
      set
      {
        this.text = value;
        this.InvalidateVisual();
      }
    }

    public ContextHeader()
      : base()
    {
      // MinWidth 20 against Height 16 keeps halfWidth - halfHeight positive, so the straight edges
      // in every case run forward.
      this.MinWidth = 20;
      this.Height = 16;
    }

    private PathGeometry pgOp;
    private PathFigure pf;
    private PathSegment ps;

    private Point labelPosition;
    private FormattedText ft;

    protected override void OnRender(DrawingContext dc)
    {
      base.OnRender(dc);

      ft = new FormattedText(Text, CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight,
        ContextHeader.fontBold, 11, Brushes.WhiteSmoke);
      // With centered alignment, the x of labelPosition marks the text's middle, so ActualWidth *
      // 0.5 centers it horizontally; the y term centers it vertically.
      ft.TextAlignment = System.Windows.TextAlignment.Center;
      labelPosition = new Point(ActualWidth * 0.5, ActualHeight * 0.5 - ft.Height * 0.5);

      pgOp = new PathGeometry();
      pf = new PathFigure();

      pf.StartPoint = new Point(0, 0);
      // Despite their names, halfHeight holds the full ActualHeight and halfWidth the full
      // ActualWidth; radius is half the height. With height 16 and width 100: radius 8, halfHeight
      // 16, halfWidth 100.
      double radius = ActualHeight * 0.5;
      double halfHeight = ActualHeight;
      double halfWidth = ActualWidth;

      switch (ContextOrder)
      {
        // Small arc of radius 8 rounding the bottom-left, large arc of radius 16 on the
        // bottom-right, top edge straight. With the sizes above the path runs (0,0), (0,8),
        // (8,16), (84,16), (100,0) and back.
        case ContextOrder.O1:
          ps = new LineSegment(new Point(0, radius), true);
          ps.Freeze();
          pf.Segments.Add(ps);

          ps = new ArcSegment(new Point(radius, halfHeight), new Size(radius, radius), 0, false, SweepDirection.Counterclockwise, true);
          ps.Freeze();
          pf.Segments.Add(ps);

          ps = new LineSegment(new Point(halfWidth - halfHeight, halfHeight), true);
          ps.Freeze();
          pf.Segments.Add(ps);

          ps = new ArcSegment(new Point(halfWidth, 0), new Size(halfHeight, halfHeight), 0, false, SweepDirection.Clockwise, true);
          ps.Freeze();
          pf.Segments.Add(ps);

          ps = new LineSegment(new Point(0, 0), true);
          ps.Freeze();
          pf.Segments.Add(ps);
          break;
        // Mirror of O1: large arc from (0,0) to (16,16) on the left, straight bottom to (92,16),
        // small arc up to (100,8), then the right and top edges back to the start.
        case ContextOrder.O2:
          ps = new ArcSegment(new Point(halfHeight, halfHeight), new Size(halfHeight, halfHeight), 0, false, SweepDirection.Clockwise, true);
          ps.Freeze();
          pf.Segments.Add(ps);

          ps = new LineSegment(new Point(halfWidth - radius, halfHeight), true);
          ps.Freeze();
          pf.Segments.Add(ps);

          ps = new ArcSegment(new Point(halfWidth, radius), new Size(radius, radius), 0, false, SweepDirection.Counterclockwise, true);
          ps.Freeze();
          pf.Segments.Add(ps);

          ps = new LineSegment(new Point(halfWidth, 0), true);
          ps.Freeze();
          pf.Segments.Add(ps);

          ps = new LineSegment(new Point(0, 0), true);
          ps.Freeze();
          pf.Segments.Add(ps);
          break;
        // Starts at the bottom-left and rounds the top instead: large arc from (0,16) to (16,0),
        // top edge to (92,0), small arc to (100,8), then straight down and back along the bottom.
        case ContextOrder.O3:
          pf.StartPoint = new Point(0, halfHeight);
          ps = new ArcSegment(new Point(halfHeight, 0), new Size(halfHeight, halfHeight), 0, false, SweepDirection.Counterclockwise, true);
          ps.Freeze();
          pf.Segments.Add(ps);

          ps = new LineSegment(new Point(halfWidth - radius, 0), true);
          ps.Freeze();
          pf.Segments.Add(ps);

          ps = new ArcSegment(new Point(halfWidth, radius), new Size(radius, radius), 0, false, SweepDirection.Clockwise, true);
          ps.Freeze();
          pf.Segments.Add(ps);

          ps = new LineSegment(new Point(halfWidth, halfHeight), true);
          ps.Freeze();
          pf.Segments.Add(ps);

          ps = new LineSegment(new Point(0, halfHeight), true);
          ps.Freeze();
          pf.Segments.Add(ps);
          break;
        // Small arc from (0,8) to (8,0), top edge to (84,0), large arc down to (100,16), then back
        // along the bottom and up the left edge. The 90 rotation has no effect on a circular arc.
        case ContextOrder.O4:
          pf.StartPoint = new Point(0, radius);
          ps = new ArcSegment(new Point(radius, 0), new Size(radius, radius), 0, false, SweepDirection.Clockwise, true);
          ps.Freeze();
          pf.Segments.Add(ps);

          ps = new LineSegment(new Point(halfWidth - halfHeight, 0), true);
          ps.Freeze();
          pf.Segments.Add(ps);

          ps = new ArcSegment(new Point(halfWidth, halfHeight), new Size(halfHeight, halfHeight), 90, false, SweepDirection.Counterclockwise, true);
          ps.Freeze();
          pf.Segments.Add(ps);

          ps = new LineSegment(new Point(0, halfHeight), true);
          ps.Freeze();
          pf.Segments.Add(ps);

          ps = new LineSegment(new Point(0, radius), true);
          ps.Freeze();
          pf.Segments.Add(ps);
          break;
        default:
          // Any ContextOrder value other than the four cases throws during rendering.
          throw new ArgumentOutOfRangeException();
      }

      pf.Freeze();
      pgOp.Figures.Add(pf);
      pgOp.Freeze();
      // Each fill is also stroked with its own brush at 0.8 so the edge is covered. The dark
      // gradient is drawn over the form background, and both use the flattened copy of the path.
      dc.DrawGeometry(IoWPFPreferences.ColorFormBkg, new Pen(IoWPFPreferences.ColorFormBkg, 0.8).GetAsFrozen() as Pen, pgOp.GetFlattenedPathGeometry());
      dc.DrawGeometry(brushDarkBkg, new Pen(brushDarkBkg, 0.8).GetAsFrozen() as Pen, pgOp.GetFlattenedPathGeometry());
      dc.DrawText(ft, labelPosition);
    }
  }
}
