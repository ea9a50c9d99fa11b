/*
 * Scroll viewer that scrolls by itself, and shades the edges that can still be scrolled, while the
 * pointer is within AutoScrollMargin of an edge. This happens when the left button is held or a
 * drag is over it. A 30 ms timer posts each tick to the UI thread through a captured
 * SynchronizationContext, reads the pointer or last drag position, and steps the offsets by
 * getSpeed. Mouse and drag overrides keep isAutoScroll, isDragAndDrop and the four ShowMargin
 * flags current. Those flags fade static brushes that OnRender paints along each edge.
 */
using System;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace WelroNex.WPF.Gui {
  public class IoWPFScrollViewer : System.Windows.Controls.ScrollViewer, IDisposable {

    /// <summary>
    /// Pointer position at the last mouse down. The timer uses it to skip auto-scroll for presses
    /// that began right of or below the viewport.
    /// </summary>
    System.Windows.Point mousePositionLast = new System.Windows.Point(0, 0);

    /// <summary>
    /// ASM backs AutoScrollMargin, the thickness of each edge strip. ASS backs AutoScrollSpeed, the
    /// factor that turns depth into a strip into offset per tick.
    /// </summary>
    double ASM = 80, ASS = 0.2;

    bool animated = true;

    public IoWPFScrollViewer() {

      AllowDrop = true;

      // The context is static and set only by the first instance, so that instance must be built
      // on the UI thread. Later instances reuse it.
      if (uiSyncContext == null) {
        uiSyncContext = SynchronizationContext.Current;
      }

      // Enabled in the initializer starts ticking at once. With AutoReset the ticks repeat until
      // Dispose, and timer_Elapsed decides each time whether to scroll.
      timer = new System.Timers.Timer() {
        AutoReset = true,
        Enabled = true,
        Interval = 30
      };

      timer.Elapsed += new System.Timers.ElapsedEventHandler(timer_Elapsed);

      // Each edge owns a 200 ms opacity animation. Its From and To are rewritten by animateMargins
      // before every start.
      aniMarginBottom = new DoubleAnimation(0, 0, new Duration(new TimeSpan(0, 0, 0, 0, 200)));
      aniMarginTop = new DoubleAnimation(0, 0, new Duration(new TimeSpan(0, 0, 0, 0, 200)));
      aniMarginRight = new DoubleAnimation(0, 0, new Duration(new TimeSpan(0, 0, 0, 0, 200)));
      aniMarginLeft = new DoubleAnimation(0, 0, new Duration(new TimeSpan(0, 0, 0, 0, 200)));

    }

    /// <summary>
    /// Unhooking and disposing the timer stops new ticks, though callbacks already posted to the UI
    /// context can still run.
    /// </summary>
    public void Dispose() {
      timer.Elapsed -= new System.Timers.ElapsedEventHandler(timer_Elapsed);
      timer.Dispose();
    }

    #region properties

    [System.ComponentModel.DefaultValue(80)]
    [System.ComponentModel.Category(" IO Design")]
    public double AutoScrollMargin {
      get {
        return ASM;
      }
      set {
        ASM = value;
      }
    }

    [System.ComponentModel.Description("from 0 to 1 (2 doubels the speed)")]
    [System.ComponentModel.DefaultValue(0.2)]
    [System.ComponentModel.Category(" IO Design")]
    public double AutoScrollSpeed {
      get {
        return ASS;
      }
      set {
        ASS = value;
      }
    }

    bool showMarginTop = false;

    /// <summary>
    /// Each ShowMargin setter acts only on a change, then repaints and fades that edge's brushes.
    /// The other three setters follow the same pattern.
    /// </summary>
    public bool ShowMarginTop {
      get {
        return showMarginTop;
      }
      set {
        if (showMarginTop != value) {
          showMarginTop = value;
          this.InvalidateVisual();
          animateMargins(value, brushDarkTop, imgTop, aniMarginTop);
        }
      }
    }

    bool showMarginLeft = false;

    public bool ShowMarginLeft {
      get {
        return showMarginLeft;
      }
      set {
        if (showMarginLeft != value) {
          showMarginLeft = value;
          this.InvalidateVisual();
          animateMargins(value, brushDarkLeft, imgLeft, aniMarginLeft);
        }
      }
    }

    bool showMarginRight = false;

    public bool ShowMarginRight {
      get {
        return showMarginRight;
      }
      set {
        if (showMarginRight != value) {
          showMarginRight = value;
          this.InvalidateVisual();
          animateMargins(value, brushDarkRight, imgRight, aniMarginRight);
        }
      }
    }

    bool showMarginBottom = false;

    public bool ShowMarginBottom {
      get {
        return showMarginBottom;
      }
      set {
        if (showMarginBottom != value) {
          showMarginBottom = value;
          this.InvalidateVisual();
          animateMargins(value, brushDarkBotton, imgBottom, aniMarginBottom);
        }
      }
    }

    [System.ComponentModel.DefaultValue(true)]
    [System.ComponentModel.Category(" IO Design")]
    public bool Animated {
      get {
        return animated;
      }
      set {
        animated = value;
      }
    }

    #endregion

    #region client specific code

    /// <summary>
    /// The fade starts from the brush's current opacity, so reversing mid-fade continues from
    /// there. Both brushes of an edge share one animation and stay at equal opacity. When Animated
    /// is false, opacities are left untouched, and since the brushes start at 0 the edges stay
    /// unshaded.
    /// </summary>
    private void animateMargins(bool value, System.Windows.Media.Brush brush, ImageBrush image, DoubleAnimation animation) {
      if (animated) {
        if (value) {
          animation.From = brush.Opacity;
          animation.To = 1;
          brush.BeginAnimation(Brush.OpacityProperty, animation);
          image.BeginAnimation(Brush.OpacityProperty, animation);
        } else {
          animation.From = brush.Opacity;
          animation.To = 0;
          brush.BeginAnimation(Brush.OpacityProperty, animation);
          image.BeginAnimation(Brush.OpacityProperty, animation);
        }
      }
    }

    /// <summary>
    /// These brushes are static, so every viewer shares them, and a fade started by one instance
    /// shows in all. Each gradient runs from clear on the strip's inner side to partly transparent
    /// black at the control edge.
    /// </summary>
    private static readonly LinearGradientBrush brushDarkTop = new LinearGradientBrush() {
      GradientStops = {
        (GradientStop)new GradientStop (Color.FromArgb (0x00, 0x00, 0x00, 0x00), 0.0).GetAsFrozen (),
        (GradientStop)new GradientStop (Color.FromArgb (0x64, 0x00, 0x00, 0x00), 1.0).GetAsFrozen ()
      },
      StartPoint = new Point(0, 1),
      EndPoint = new Point(0, 0),
      Opacity = 0
    };

    private static readonly LinearGradientBrush brushDarkBotton = new LinearGradientBrush() {
      GradientStops = {
        (GradientStop)new GradientStop (Color.FromArgb (0x00, 0x00, 0x00, 0x00), 0.0).GetAsFrozen (),
        (GradientStop)new GradientStop (Color.FromArgb (0x64, 0x00, 0x00, 0x00), 1.0).GetAsFrozen ()
      },
      StartPoint = new Point(0, 0),
      EndPoint = new Point(0, 1),
      Opacity = 0
    };

    private static readonly LinearGradientBrush brushDarkLeft = new LinearGradientBrush() {
      GradientStops = {
        (GradientStop)new GradientStop (Color.FromArgb (0x00, 0x00, 0x00, 0x00), 0.0).GetAsFrozen (),
        (GradientStop)new GradientStop (Color.FromArgb (0x64, 0x00, 0x00, 0x00), 1.0).GetAsFrozen ()
      },
      StartPoint = new Point(1, 0),
      EndPoint = new Point(0, 0),
      Opacity = 0
    };

    private static readonly LinearGradientBrush brushDarkRight = new LinearGradientBrush() {
      GradientStops = {
        (GradientStop)new GradientStop (Color.FromArgb (0x00, 0x00, 0x00, 0x00), 0.0).GetAsFrozen (),
        (GradientStop)new GradientStop (Color.FromArgb (0x64, 0x00, 0x00, 0x00), 1.0).GetAsFrozen ()
      },
      StartPoint = new Point(0, 0),
      EndPoint = new Point(1, 0),
      Opacity = 0
    };

    private static readonly ImageBrush imgTop = new ImageBrush(App.CreateBitmapImage("Top.png")) { Opacity = 0 };
    private static readonly ImageBrush imgBottom = new ImageBrush(App.CreateBitmapImage("Bottom.png")) { Opacity = 0 };
    private static readonly ImageBrush imgLeft = new ImageBrush(App.CreateBitmapImage("Left.png")) { Opacity = 0 };
    private static readonly ImageBrush imgRight = new ImageBrush(App.CreateBitmapImage("Right.png")) { Opacity = 0 };

    DoubleAnimation aniMarginTop;
    DoubleAnimation aniMarginBottom;
    DoubleAnimation aniMarginLeft;
    DoubleAnimation aniMarginRight;

    private enum Location : byte {
      Top, Bottom, Left, Right
    }

    readonly System.Timers.Timer timer;
    private static SynchronizationContext uiSyncContext;
    /// <summary>
    /// ignoreAutoScroll is recomputed on every tick. isAutoScroll is set on mouse down and cleared
    /// on mouse up or leave.
    /// </summary>
    bool ignoreAutoScroll = false;
    bool isAutoScroll = false;
    /// <summary>
    /// The last speeds chosen by getSpeed. Both are reset to zero at the start of each scrolling
    /// step.
    /// </summary>
    double scrollSpeedX = 0;
    double scrollSpeedY = 0;

    private void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e) {
      // The viewport is read on the UI thread, so a tick from the timer thread is posted there.
      if (!Dispatcher.CheckAccess()) { Sync((object p) => timer_Elapsed(sender, e)); return; }
      // A viewer not yet laid out has zero viewport size and is skipped. The ignore test uses the
      // press position rather than the current one, so a press past the right or bottom of the
      // viewport blocks auto-scroll until the next press.
      if (ViewportHeight > 0 && ViewportWidth > 0) {
        ignoreAutoScroll = false;
        if (mousePositionLast.Y > ViewportHeight) {
          ignoreAutoScroll = true;
        }
        if (mousePositionLast.X > ViewportWidth) {
          ignoreAutoScroll = true;
        }
        if ((isAutoScroll && !ignoreAutoScroll) || isDragAndDrop) {
          // This is a second post even when the tick already runs on the UI thread, so the scroll
          // step happens one dispatch later. During a drag, no button press is needed and
          // dragLocation from OnDragOver is used.
          Sync((object p) => {
            System.Windows.Point mousePosition;
            if (isDragAndDrop) {
              mousePosition = dragLocation;
            } else {
              mousePosition = Mouse.GetPosition(this);
            }
            if (Mouse.LeftButton == MouseButtonState.Pressed || isDragAndDrop) {
              scrollSpeedY = 0;
              scrollSpeedX = 0;
              // Offsets are clamped by hand at 0 and at the extent. If the viewport is shorter or
              // narrower than twice ASM, both checks on one axis can pass in a single step. Both
              // scrolls then run, and the later speed is kept.
              if (mousePosition.Y < ASM) {
                scrollSpeedY = getSpeed(Location.Top, mousePosition);
                ScrollToVerticalOffset(VerticalOffset + scrollSpeedY > 0 ? VerticalOffset + scrollSpeedY : 0);
              }
              if (mousePosition.Y > ViewportHeight - ASM) {
                scrollSpeedY = getSpeed(Location.Bottom, mousePosition);
                ScrollToVerticalOffset(VerticalOffset + scrollSpeedY < ExtentHeight ? VerticalOffset + scrollSpeedY : ExtentHeight);
              }
              if (mousePosition.X < ASM) {
                scrollSpeedX = getSpeed(Location.Left, mousePosition);
                ScrollToHorizontalOffset(HorizontalOffset + scrollSpeedX > 0 ? HorizontalOffset + scrollSpeedX : 0);
              }
              if (mousePosition.X > ViewportWidth - ASM) {
                scrollSpeedX = getSpeed(Location.Right, mousePosition);
                ScrollToHorizontalOffset(HorizontalOffset + scrollSpeedX < ExtentWidth ? HorizontalOffset + scrollSpeedX : ExtentWidth);
              }
            }
          });
        }
      }
    }

    /// <summary>
    /// Speed grows with how deep the point lies inside the strip and is capped at ASM*ASS in size.
    /// It is negative toward the top or left. With ASM 80 and ASS 0.2, Y 30 gives (80-30)*-0.2 =
    /// -10 per tick, and Y -20 gives -20, capped to -16. With ViewportHeight 500, Bottom at Y 470
    /// gives (80-30)*0.2 = 10.
    /// </summary>
    private double getSpeed(Location location, System.Windows.Point mouseLocation) {
      double y = 0;
      switch (location) {
        case Location.Top:
          y = (ASM - mouseLocation.Y) * -ASS;
          if (y < ASM * -ASS) {
            y = ASM * -ASS;
          }
          break;
        case Location.Bottom:
          y = (ASM - (ViewportHeight - mouseLocation.Y)) * ASS;
          if (y > ASM * ASS) {
            y = ASM * ASS;
          }
          break;
        case Location.Left:
          y = (ASM - mouseLocation.X) * -ASS;
          if (y < ASM * -ASS) {
            y = ASM * -ASS;
          }
          break;
        case Location.Right:
          y = (ASM - (ViewportWidth - mouseLocation.X)) * ASS;
          if (y > ASM * ASS) {
            y = ASM * ASS;
          }
          break;
      }
      return y;
    }

    /// <summary>
    /// An edge is active only when the point is inside its strip and the content can still scroll
    /// that way. For example, at VerticalOffset 0 the top stays hidden however close the pointer
    /// is.
    /// </summary>
    private void checkMarginVisibility(System.Windows.Point mousePosition) {
      ShowMarginTop = mousePosition.Y < ASM && VerticalOffset > 0;
      ShowMarginBottom = mousePosition.Y > ViewportHeight - ASM && VerticalOffset < ExtentHeight - ViewportHeight;
      ShowMarginLeft = mousePosition.X < ASM && HorizontalOffset > 0;
      ShowMarginRight = mousePosition.X > ViewportWidth - ASM && HorizontalOffset < ExtentWidth - ViewportWidth;
    }

    /// <summary>
    /// Margins are rechecked first so the flags describe this press. A press inside an active strip
    /// sets IsIgnoreSelectionOnce on the content's IoWPFBoxSelectionHandler, provided the content
    /// implements IIoWPFBoxSelectionHandlerHost.
    /// </summary>
    protected override void OnPreviewMouseDown(System.Windows.Input.MouseButtonEventArgs e) {
      mousePositionLast = e.GetPosition(this);
      isAutoScroll = true;
      checkMarginVisibility(Mouse.GetPosition(this));
      if (Content != null && Content is IIoWPFBoxSelectionHandlerHost) {
        if (ShowMarginTop || ShowMarginBottom || ShowMarginLeft || ShowMarginRight) {
          (Content as IIoWPFBoxSelectionHandlerHost).IoWPFBoxSelectionHandler.IsIgnoreSelectionOnce = true;
        }
      }
      base.OnPreviewMouseDown(e);
    }

    protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e) {
      if (e.LeftButton == MouseButtonState.Pressed) {
        ScrollToVerticalOffset(VerticalOffset);
        ScrollToHorizontalOffset(HorizontalOffset);
      }
      // Margins follow the pointer on every move, so edges are shaded on hover too, not only while
      // a button is held.
      checkMarginVisibility(Mouse.GetPosition(this));
      base.OnMouseMove(e);
    }

    /// <summary>
    /// Leaving hides every edge and stops auto-scroll even with the button still held. Scrolling
    /// resumes only after a new press.
    /// </summary>
    protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e) {
      ShowMarginTop = false;
      ShowMarginBottom = false;
      ShowMarginLeft = false;
      ShowMarginRight = false;
      isAutoScroll = false;
      this.InvalidateVisual();
      base.OnMouseLeave(e);
    }

    /// <summary>
    /// Auto-scroll ends on release, but margins are rechecked because the pointer can still sit
    /// inside a strip.
    /// </summary>
    protected override void OnMouseUp(System.Windows.Input.MouseButtonEventArgs e) {
      base.OnMouseUp(e);
      isAutoScroll = false;
      checkMarginVisibility(Mouse.GetPosition(this));
      this.InvalidateVisual();
    }

    /// <summary>
    /// Each strip is painted once, and a second time while the left button is down, doubling its
    /// darkness at the same opacity. Each arrow image is an ASM-sized square whose right or bottom
    /// side lies at the middle of its edge.
    /// </summary>
    protected override void OnRender(System.Windows.Media.DrawingContext dc) {
      dc.DrawRectangle(brushDarkTop, null, new Rect(0, 0, ViewportWidth, ASM));
      if (Mouse.LeftButton == MouseButtonState.Pressed) {
        dc.DrawRectangle(brushDarkTop, null, new Rect(0, 0, ViewportWidth, ASM));
      }
      dc.DrawRectangle(imgTop, null, new Rect(ViewportWidth * 0.5 - ASM, 0, ASM, ASM));

      dc.DrawRectangle(brushDarkBotton, null, new Rect(0, ViewportHeight - ASM, ViewportWidth, ASM));
      if (Mouse.LeftButton == MouseButtonState.Pressed) {
        dc.DrawRectangle(brushDarkBotton, null, new Rect(0, ViewportHeight - ASM, ViewportWidth, ASM));
      }
      dc.DrawRectangle(imgBottom, null, new Rect(ViewportWidth * 0.5 - ASM, ViewportHeight - ASM, ASM, ASM));

      dc.DrawRectangle(brushDarkLeft, null, new Rect(0, 0, ASM, ViewportHeight));
      if (Mouse.LeftButton == MouseButtonState.Pressed) {
        dc.DrawRectangle(brushDarkLeft, null, new Rect(0, 0, ASM, ViewportHeight));
      }
      dc.DrawRectangle(imgLeft, null, new Rect(0, ViewportHeight * 0.5 - ASM, ASM, ASM));

      dc.DrawRectangle(brushDarkRight, null, new Rect(ViewportWidth - ASM, 0, ASM, ViewportHeight));
      if (Mouse.LeftButton == MouseButtonState.Pressed) {
        dc.DrawRectangle(brushDarkRight, null, new Rect(ViewportWidth - ASM, 0, ASM, ViewportHeight));
      }
      dc.DrawRectangle(imgRight, null, new Rect(ViewportWidth - ASM, ViewportHeight * 0.5 - ASM, ASM, ASM));

      base.OnRender(dc);
    }

    /// <summary>
    /// Posts asynchronously and returns at once. uiSyncContext is set only in the constructor, so
    /// an instance must exist before this is called.
    /// </summary>
    public static void Sync(SendOrPostCallback action) {
      uiSyncContext.Post(action, null);
    }

    #endregion

    #region drag and drop

    bool isDragAndDrop = false;
    System.Windows.Point dragLocation;

    /// <summary>
    /// The drag position is stored for the timer, and the margins are updated the same way a mouse
    /// move updates them.
    /// </summary>
    protected override void OnDragOver(System.Windows.DragEventArgs e) {
      dragLocation = e.GetPosition(this);
      checkMarginVisibility(e.GetPosition(this));
      base.OnDragOver(e);
    }

    protected override void OnDragEnter(System.Windows.DragEventArgs e) {
      // While this flag is set, every timer tick runs a scrolling step, with no button press
      // required.
      isDragAndDrop = true;
      System.Console.WriteLine("enter");
      base.OnDragEnter(e);
    }

    protected override void OnDragLeave(System.Windows.DragEventArgs e) {
      isDragAndDrop = false;
      System.Console.WriteLine("leave");
      // Rechecking with the viewport centre hides every edge when the viewport exceeds twice ASM
      // each way. For example, 400 by 300 with ASM 80 gives (200,150), which lies outside every
      // strip.
      checkMarginVisibility(new System.Windows.Point(ViewportWidth * 0.5, ViewportHeight * 0.5));
      base.OnDragLeave(e);
    }

    protected override void OnDrop(System.Windows.DragEventArgs e) {
      // A drop ends drag scrolling but leaves the margin flags as last set until the next mouse
      // move or leave.
      isDragAndDrop = false;
      System.Console.WriteLine("drop");
      base.OnDrop(e);
    }

    #endregion
  }
}
