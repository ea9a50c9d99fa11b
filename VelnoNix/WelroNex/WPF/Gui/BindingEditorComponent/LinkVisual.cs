/*
 * Draws a link between a source item and a target item of a binding editor as two cubic Bezier
 * curves that meet at a converter control placed between them. Each render reads both items'
 * connection points in the editor canvas's coordinates. It takes the centre from their midpoint
 * plus the converter's offset, moves the converter there, and draws the curves and end dots with
 * one shared brush and pen. That brush and pen are rebuilt from the preference colors whenever
 * those change, and IsActive animates the brush's opacity. OnRender draws nothing until
 * BindingEditor is set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using WelroNex.WPF.Gfx.Animation;

namespace WelroNex.WPF.Gui.BindingEditorComponent
{
   public class LinkVisual : Canvas, IDisposable
   {

      private BindingEditor bindingEditor;
      private ConverterHost converter;

      private bool isActive;
      private Pen pen;
      private Brush brush;

      private BindingItem sourceItem;
      private BindingItem targetItem;

      private Point[] sourcePoints = null;
      private Point[] targetPoints = null;

      private Point sourcePoint;
      private Point targetPoint;
      private Point centerPoint;
      private Point targetEndPoint;

      /// <summary>
      /// Horizontal middle of each curve, reused in turn for both curves in OnRender.
      /// </summary>
      private double diff;

      /// <summary>
      /// Removes the handler for the static preference event added in the constructor, since that
      /// static event holds a reference to this instance until then.
      /// </summary>
      public void Dispose()
      {
         IoWPFPreferences.ColorsChanged -= IoWPFPreferences_ColorsChanged;
      }

      public object Data { get; set; }
      public BindingEditor BindingEditor
      {
         get { return bindingEditor; }
         // Invalidates so the link renders again now that the editor, whose canvas gives the
         // coordinate space, is known.
         set { bindingEditor = value; this.InvalidateVisual(); }
      }
      public ConverterHost Converter
      {
         get { return converter; }
         set { converter = value; }
      }

      public BindingItem SourceItem
      {
         get { return sourceItem; }
         set { sourceItem = value; }
      }
      public BindingItem TargetItem
      {
         get { return targetItem; }
         set { targetItem = value; }
      }

      public bool IsActive
      {
         get { return isActive; }
         set
         {
            isActive = value;
            // Fades the shared brush between 0.5 and full opacity, so every curve and dot drawn
            // with it follows.
            if (value)
            {
               IoAnimationUtils.CreateDoubleAnimation(brush, Brush.OpacityProperty, 0.5, 1, 0.5, false);
            }
            else
            {
               IoAnimationUtils.CreateDoubleAnimation(brush, Brush.OpacityProperty, 1, 0.5, 0.5, false);
            }
         }
      }



      public LinkVisual()
      {
         IoWPFPreferences.ColorsChanged += IoWPFPreferences_ColorsChanged;
         // Called once directly so the brush and pen exist before any render or IsActive change
         // uses them.
         IoWPFPreferences_ColorsChanged(null, null);
         converter = new ConverterHost(this);
         this.Children.Add(converter);
      }

      void IoWPFPreferences_ColorsChanged(object sender, EventArgs e)
      {
         var t = IoWPFPreferences.ColorControlFgr.Color;
         brush = new SolidColorBrush(t) { Opacity = 0.5 };
         // The 2-unit pen is built on the same brush, so curves and dots share one color and
         // opacity.
         pen = new Pen(brush, 2);
      }



      public Point GetSourcePoint()
      {
         return getPointFromItem(sourceItem);
      }
      public Point GetTargetPoint()
      {
         return getPointFromItem(targetItem);
      }

      private void itemDelete_Click(object sender, RoutedEventArgs e)
      {
         bindingEditor.Handler.RemoveLinkVisual(this);
      }

      /// <summary>
      /// Uses the item's vertical middle on its right edge when it is a source and on its left edge
      /// otherwise, translated into the editor canvas. A null item yields NaN, which OnRender
      /// treats as nothing to draw.
      /// </summary>
      private Point getPointFromItem(BindingItem item)
      {
         if (item != null)
         {
            double offset = 0;

            if (item.IsSource) offset = item.ActualWidth;

            return item.TranslatePoint(new Point(offset, item.ActualHeight / 2), bindingEditor.Canvas);
         }

         return new Point(double.NaN, double.NaN);
      }

      /// <summary>
      /// Builds an image from a pack URI into the Resources folder of a fixed assembly, with
      /// fileName appended as given.
      /// </summary>
      public static System.Windows.Media.Imaging.BitmapImage CreateBitmapImage(string fileName)
      {
         return new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Belvoto.PowerSyncControl;component/Resources/" + fileName, UriKind.RelativeOrAbsolute));
      }



      protected override void OnRender(DrawingContext dc)
      {
         base.OnRender(dc);

         if (bindingEditor == null) return;
         
         sourcePoint = GetSourcePoint();
         targetPoint = GetTargetPoint();

         // double.Equals counts NaN as equal to NaN, unlike ==, so this test does catch a missing
         // item.
         if (targetPoint.X.Equals(double.NaN) || sourcePoint.X.Equals(double.NaN)) return;

         sourcePoints = new Point[4];
         targetPoints = new Point[4];

         // Example: source (0, 0), target (200, 100) and converter offset (0, 0) give centre (100,
         // 50). The first curve ends at (90, 50) with both control points at x 45. The second
         // starts at (110, 50) with both control points at x 155.
         centerPoint = new Point((targetPoint.X + sourcePoint.X) / 2 + converter.Offset.X, (sourcePoint.Y + targetPoint.Y) / 2 + converter.Offset.Y);
         targetEndPoint = new Point(centerPoint.X + 10, centerPoint.Y);

         sourcePoints[0] = sourcePoint;
         sourcePoints[3] = new Point(centerPoint.X - 10, centerPoint.Y);
         // Both control points sit at the horizontal midpoint, one at each end's height, so the
         // curve leaves and arrives horizontally.
         diff = (sourcePoints[3].X + sourcePoints[0].X) * 0.5;
         sourcePoints[1] = new Point(diff, sourcePoints[0].Y);
         sourcePoints[2] = new Point(diff, sourcePoints[3].Y);

         targetPoints[0] = new Point(centerPoint.X + 10, centerPoint.Y);
         targetPoints[3] = targetPoint;
         diff = (targetPoints[3].X + targetPoints[0].X) * 0.5;
         targetPoints[1] = new Point(diff, targetPoints[0].Y);
         targetPoints[2] = new Point(diff, targetPoints[3].Y);

         // Puts the converter's top-left at the centre minus (10, 10), level with where the first
         // curve ends and the second begins.
         converter.Margin = new Thickness(centerPoint.X - 10, centerPoint.Y - 10, 0, 0);

         drawFigure(dc, sourcePoints);
         drawFigure(dc, targetPoints);

         // Larger dots mark the two item ends and smaller ones the two curve ends beside the
         // converter.
         dc.DrawEllipse(brush, null, sourcePoint, 5, 5);
         dc.DrawEllipse(brush, null, targetPoint, 5, 5);
         dc.DrawEllipse(brush, null, sourcePoints[3], 2.5, 2.5);
         dc.DrawEllipse(brush, null, targetPoints[0], 2.5, 2.5);
      }

      /// <summary>
      /// Draws one unfilled cubic Bezier from points[0] through control points 1 and 2 to
      /// points[3], so points needs four entries. The frozen geometry is flattened into line
      /// segments before drawing.
      /// </summary>
      private void drawFigure(DrawingContext dc, Point[] points)
      {
         PathGeometry segGeo = new PathGeometry();
         PathFigure myPath = new PathFigure();
         myPath.StartPoint = points[0];
         BezierSegment bz1 = new BezierSegment(points[1], points[2], points[3], true);
         myPath.Segments.Add(bz1);
         segGeo.Figures.Add(myPath);
         bz1.Freeze();
         myPath.Freeze();
         segGeo.Freeze();
         dc.DrawGeometry(null, pen, segGeo.GetFlattenedPathGeometry());
      }

   }

}
