/*
 * Shows a floating, part-transparent copy of a dragged element that follows the mouse cursor while
 * a WPF drag-and-drop runs. A doDrag overload fills the window with a live brush of the source and
 * grows it, then blocks in DragDrop.DoDragDrop. Meanwhile a 5 ms timer moves the window onto the
 * cursor through the UI thread's synchronization context. When the drop ends, the window shrinks
 * and then disposes itself, closing and clearing the static IsInAction flag. Hit testing is turned
 * off so the window does not sit between the cursor and the element under it.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Path = System.IO.Path;
using Rectangle = System.Drawing.Rectangle;
using SystemFonts = System.Drawing.SystemFonts;

namespace WelroNex.WPF.Gui
{
   public partial class IoWPFDragItem : System.Windows.Window, IDisposable
   {

      /// <summary>
      /// Shared by all instances: set in initDrag and cleared only in Dispose, so any doDrag call
      /// returns at once until the previous shrink animation has finished.
      /// </summary>
      public static bool IsInAction = false;
      /// <summary>
      /// Captured in the constructor, so the window must be created on the UI thread; timer
      /// callbacks run on pool threads and use it to reach that thread.
      /// </summary>
      private readonly SynchronizationContext uiSyncContext;

      /// <summary>
      /// Unhooks and stops the timer before closing so no later tick moves a closed window; the
      /// flag is cleared last.
      /// </summary>
      public void Dispose()
      {
         timer.Elapsed -= timer_Elapsed;
         Loaded -= IoWPFDragItem_Loaded;
         timer.Stop();
         timer.Dispose();
         Close();
         IsInAction = false;
      }



      private readonly System.Timers.Timer timer = new System.Timers.Timer();

      public IoWPFDragItem()
      {
         InitializeComponent();
         uiSyncContext = SynchronizationContext.Current;

         IsHitTestVisible = false;

         timer.AutoReset = true;
         // Interval in milliseconds; AutoReset keeps it firing until Dispose stops it.
         timer.Interval = 5;
         timer.Elapsed += timer_Elapsed;

         Loaded += IoWPFDragItem_Loaded;
      }

      private void IoWPFDragItem_Loaded(object sender, RoutedEventArgs e)
      {
         timer.Start();
         // Positions at once rather than waiting for the first tick.
         setLocation();

         IsHitTestVisible = false;
         IsEnabled = false;
      }

      void timer_Elapsed(object sender, ElapsedEventArgs e)
      {
         SendOrPostCallback callBack2 = (state) =>
         {
            setLocation();
         };
         // Send blocks the timer thread until setLocation has run on the UI thread.
         uiSyncContext.Send(callBack2, null);
      }

      private void setLocation()
      {
         Win32Point p = new Win32Point();
         GetCursorPos(ref p);

         double xLoc = p.X;
         double yLoc = p.Y;

         // Centres the window on the cursor: a cursor at (500, 300) and a 150 by 60 window give
         // Left 425 and Top 270. Each value is assigned only when it differs.
         if (Left != (xLoc + ActualWidth * -0.5))
         {
            Left = xLoc + ActualWidth * -0.5;
         }

         if (Top != (yLoc + ActualHeight * -0.5))
         {
            Top = yLoc + ActualHeight * -0.5;
         }

         // Set again on every tick to keep the window above others during the drag.
         Topmost = true;
      }

      public void doDrag(DependencyObject source, IoRefDragObj ioRefDragObj, DragDropEffects allowedEffects)
      {
         // While a drag is already running the call is ignored, and endDrag does not run for it.
         if (IsInAction) return;

         try
         {
            initDrag(source);
            // DoDragDrop blocks until the drop finishes or is cancelled; errors are only logged,
            // and endDrag runs in every case once initDrag has begun.
            DragDrop.DoDragDrop(source, ioRefDragObj, allowedEffects);
         }
         catch (Exception ex)
         {
            Console.WriteLine(@"EARLY ABORT DRAG & DROP: " + ex.Message);
         }
         finally
         {
            endDrag();
         }
      }

      public void doDrag(DependencyObject source, object dragObj, DragDropEffects allowedEffects)
      {
         if (IsInAction) return;

         try
         {
            initDrag(source);
            DragDrop.DoDragDrop(source, dragObj, allowedEffects);
         }
         catch (Exception ex)
         {
            Console.WriteLine(@"EARLY ABORT DRAG & DROP: " + ex.Message);
         }
         finally
         {
            endDrag();
         }
      }

      public void doDrag(DependencyObject source, object dragObj)
      {
         if (IsInAction) return;
         try
         {
            initDrag(source);
            // Allows copy, move, link and scroll effects when the caller names none.
            DragDrop.DoDragDrop(source, dragObj, DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link | DragDropEffects.Scroll);
         }
         catch (Exception ex)
         {
            Console.WriteLine(@"EARLY ABORT DRAG & DROP: " + ex.Message);
         }
         finally
         {
            endDrag();
         }
      }



      /// <summary>
      /// Sequential layout of two 32-bit integers matches the native point structure that
      /// GetCursorPos fills with screen coordinates.
      /// </summary>
      [StructLayout(LayoutKind.Sequential)]
      private struct Win32Point
      {
         public Int32 X;
         public Int32 Y;
      };

      [DllImport("user32.dll")]
      static extern bool GetCursorPos(ref Win32Point pt);




      /// <summary>
      /// Reporting no hit for geometry or points keeps the window out of hit testing, so the
      /// element under the cursor stays the drop target.
      /// </summary>
      protected override System.Windows.Media.GeometryHitTestResult HitTestCore(System.Windows.Media.GeometryHitTestParameters hitTestParameters)
      {
         return new System.Windows.Media.GeometryHitTestResult(null, IntersectionDetail.NotCalculated);
      }

      protected override System.Windows.Media.HitTestResult HitTestCore(System.Windows.Media.PointHitTestParameters hitTestParameters)
      {
         return null;
      }

      /// <summary>
      /// Cuts a circle of radius 12 out of the window's centre, which sits on the cursor, leaving
      /// that spot see-through.
      /// </summary>
      protected override Geometry GetLayoutClip(Size layoutSlotSize)
      {
         return Geometry.Combine(
            new RectangleGeometry(new Rect(0, 0, (ActualWidth * 1), (this.ActualHeight * 1))),
            new EllipseGeometry(new Point((ActualWidth * 0.5) * 1.0, (ActualHeight * 0.5) * 1.0), 12, 12),
            GeometryCombineMode.Exclude, null);
      }



      #region dragging effect

      /// <summary>
      /// Neither override calls the base method, so the base handling of activation and mouse entry
      /// does not run.
      /// </summary>
      protected override void OnActivated(EventArgs e)
      {
      }

      protected override void OnMouseEnter(System.Windows.Input.MouseEventArgs e)
      {
      }

      private void initDrag(DependencyObject source)
      {
         IsInAction = true;

         // The VisualBrush mirrors the source live, scaled to fill the window and anchored at its
         // top-left.
         VisualBrush viewboxBrush1 = new VisualBrush(source as Visual);
         viewboxBrush1.Stretch = System.Windows.Media.Stretch.UniformToFill;
         viewboxBrush1.TileMode = System.Windows.Media.TileMode.None;
         viewboxBrush1.AlignmentX = System.Windows.Media.AlignmentX.Left;
         viewboxBrush1.AlignmentY = System.Windows.Media.AlignmentY.Top;

         Background = viewboxBrush1;
         // The opacity is set on the brush, so only the copied image is 75 percent opaque.
         Background.Opacity = 0.75;

         // Starts at the size of the source and its children, then grows to 1.5 times it over 0.25 s.
         double width = VisualTreeHelper.GetDescendantBounds(source as Visual).Width;
         double height = VisualTreeHelper.GetDescendantBounds(source as Visual).Height;
         // Width and height are set first so the animations start from them; a 100 by 40 source
         // animates to 150 by 60.
         Width = width;
         Height = height;
         DoubleAnimation dblAnimation0 = new DoubleAnimation
         {
            To = (Width * 1.5),
            Duration = new Duration(TimeSpan.FromSeconds(0.25))
         };
         BeginAnimation(WidthProperty, dblAnimation0);

         DoubleAnimation dblAnimation1 = new DoubleAnimation
         {
            To = (Height * 1.5),
            Duration = new Duration(TimeSpan.FromSeconds(0.25))
         };
         BeginAnimation(HeightProperty, dblAnimation1);

         setLocation();

         IsHitTestVisible = false;
         IsEnabled = false;
      }

      private void endDrag()
      {
         // Shrinks the window to 2 by 2 over 0.25 s. Only the width animation's end calls Dispose;
         // the height animation has the same length and ends with it.
         DoubleAnimation dblAnimationO1 = new DoubleAnimation
         {
            To = 2.0,
            Duration = new Duration(TimeSpan.FromSeconds(0.25))
         };
         dblAnimationO1.Completed += dblAnimationO1_Completed;
         BeginAnimation(WidthProperty, dblAnimationO1);

         DoubleAnimation dblAnimationO2 = new DoubleAnimation
         {
            To = 2.0,
            Duration = new Duration(TimeSpan.FromSeconds(0.25))
         };
         BeginAnimation(HeightProperty, dblAnimationO2);
      }

      void dblAnimationO1_Completed(object sender, EventArgs e)
      {
         ((AnimationClock)sender).Completed -= dblAnimationO1_Completed;
         // The sender is the clock made for the width animation; the handler is removed from it
         // before Dispose closes the window.
         Dispose();
      }

      #endregion dragging effect

   }


}
