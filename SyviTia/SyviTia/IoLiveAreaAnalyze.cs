/*
 * Draws an analysis overlay on top of a live chart, with time marks, a drag selection with its
 * length in seconds, and a red cursor line with the time from the cursor to the right edge. The
 * overlay keeps positions in an index space of 0 to 400 that does not depend on width;
 * OnRenderSizeChanged sets the two ratios that convert between pixels and that space. Mouse
 * handlers record the selection ends in index units, and OnRender converts them back to pixels
 * each time it draws. Turning analysis on freezes the chart and turning it off unfreezes it, so
 * the overlay shows a still picture.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

using WelroNex;
using WelroNex.WPF.Gfx;
using WelroNex.WPF.Chart;
using WelroNex.WPF.Gui;


namespace SyviTia
{
    public class IoLiveAreaAnalyze : Grid
    {
        /// <summary>
        /// The chart this overlay covers; IsAnalyzing freezes and unfreezes it.
        /// </summary>
        private readonly IoLiveAreaChart chart;
        private readonly IoWPFButton btnAnalyze;

        /// <summary>
        /// Pixels per index unit (width / 400), used to turn stored selection indexes back into x
        /// positions.
        /// </summary>
        private double indexRatio;
        /// <summary>
        /// Index units per pixel (400 / width). With a width of 800 it is 0.5, so pixel 200 maps to
        /// index 100.
        /// </summary>
        private double wRatio;
        private bool isAnalyzing;
        public bool IsAnalyzing
        {
            get
            {
                return this.isAnalyzing;
            }
            // Returns early when the value does not change, so the button image and the chart
            // freeze state change once per real switch.
            set
            {
                if (this.isAnalyzing == value)
                {
                    return;
                }

                this.isAnalyzing = value;

                if (value)
                {
                    btnAnalyze.ToolTip = "Back";
                    btnAnalyze.Image = App.CreateBitmapImage("Back.png");
                    // Semi-transparent black background that darkens the chart while analysis is
                    // on.
                    this.Background = IoLiveAreaAnalyze.bkg;

                    chart.Freeze();
                }
                else
                {
                    btnAnalyze.ToolTip = "Analyze";
                    btnAnalyze.Image = App.CreateBitmapImage("Analyze.png");
                    this.Background = null;

                    chart.UnFreeze();
                }
            }
        }

        private static readonly SolidColorBrush brushSel = new SolidColorBrush(Color.FromArgb(255, 0, 253, 238)).GetAsFrozen() as SolidColorBrush;
        private static readonly SolidColorBrush brushSelBkg = new SolidColorBrush(Color.FromArgb(80, 0, 253, 238)).GetAsFrozen() as SolidColorBrush;
        private static readonly SolidColorBrush brushGrid = new SolidColorBrush(Color.FromArgb(80, 255, 255, 255)).GetAsFrozen() as SolidColorBrush;
        private static readonly SolidColorBrush brushLine = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255)).GetAsFrozen() as SolidColorBrush;
        private static readonly SolidColorBrush brushText = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255)).GetAsFrozen() as SolidColorBrush;

        private static readonly SolidColorBrush bkg = new SolidColorBrush(Color.FromArgb(50, 0, 0, 0)).GetAsFrozen() as SolidColorBrush;

        private bool isMouseDown = false;
        private Point lastMousePos = new Point(0, 0);

        private double w;
        private double h;

        /// <summary>
        /// Selection ends in index units (0 to 400), not pixels, so they keep their place when the
        /// control is resized.
        /// </summary>
        private double selStart;
        private double selEnd;
        private double selStartPos;
        private double selEndPos;

        private FormattedText ft;

        public IoLiveAreaAnalyze(IoLiveAreaChart chart)
        {
            this.chart = chart;

            // The button starts hidden and only shows once IsExpanded(true) is called.
            this.btnAnalyze = new IoWPFToolButton() { Margin = new Thickness(4, 10, 0, 0), Width = 50, Height = 15, ToolTip = "Analyze", Image = App.CreateBitmapImage("Analyze.png"), KeepOriginalImageSize = true, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left, TransparentBackground = true, Visibility = Visibility.Hidden };
            this.btnAnalyze.Click += new RoutedEventHandler(btnAnalyze_Click);
            this.Children.Add(this.btnAnalyze);
        }

        private void btnAnalyze_Click(object sender, RoutedEventArgs e)
        {
            this.IsAnalyzing = !this.isAnalyzing;
        }

        /// <summary>
        /// Collapsing also turns analysis off first, so the chart is unfrozen before the button is
        /// hidden.
        /// </summary>
        public void IsExpanded(bool isExpanded)
        {
            if (isExpanded)
            {
                btnAnalyze.Visibility = Visibility.Visible;
            }
            else
            {
                this.IsAnalyzing = false;
                btnAnalyze.Visibility = Visibility.Hidden;
            }
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            // Skips the press if another element already holds the mouse capture.
            if (e.MouseDevice.Captured != null)
            {
                return;
            }

            // Capture keeps mouse-up and moves coming to this control even when the drag leaves
            // its bounds.
            Mouse.Capture(this, CaptureMode.Element);

            this.lastMousePos = e.GetPosition(Application.Current.MainWindow);
            this.isMouseDown = true;

            // Any press starts a new zero-width selection at the pointer, even while analysis is
            // off.
            selStart = e.GetPosition(this).X * wRatio;
            selEnd = selStart;

            base.OnMouseDown(e);
        }
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            if (e.MouseDevice.Captured != this)
            {
                return;
            }

            this.isMouseDown = false;

            // CaptureMode.None releases the capture taken in OnMouseDown.
            Mouse.Capture(this, CaptureMode.None);

            base.OnMouseUp(e);
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (!isAnalyzing)
            {
                return;
            }

            // Redraws on every move while analyzing so the red cursor line follows the pointer.
            InvalidateVisual();

            if (isMouseDown)
            {
                selEnd = e.GetPosition(this).X * wRatio;
            }

            base.OnMouseMove(e);
        }

        protected override void OnRender(DrawingContext dc)
        {
            Point mousePos = Mouse.GetPosition(this);
            this.w = this.ActualWidth;
            this.h = this.ActualHeight;

            // Draws nothing when analysis is off or the control has no real size.
            if (!isAnalyzing || w < 1 || h < 1)
            {
                return;
            }

            base.OnRender(dc);

            // The labels count seconds back from the right edge. The left edge is index 0, 400
            // units from the right: 400 * 40 * 0.001 = 16 seconds. Each quarter of the width is 4
            // seconds less.
            ft = new FormattedText("16sec.", System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, IoWPFPreferences.fontBold, 9, brushText);

            drawArrow(dc, 0, h - 10, false);
            dc.DrawText(ft, new Point(3, h - 10 - 9));

            ft = new FormattedText("12sec.", System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, IoWPFPreferences.fontBold, 9, brushText);
            dc.DrawRectangle(brushGrid, null, new Rect((int)(w * 0.25), 0, 1, h));
            drawArrow(dc, (int)(w * 0.25), h - 10, false);
            dc.DrawText(ft, new Point((int)(w * 0.25) + 3, h - 10 - 9));

            ft = new FormattedText("8sec.", System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, IoWPFPreferences.fontBold, 9, brushText);
            dc.DrawRectangle(brushGrid, null, new Rect((int)(w * 0.5), 0, 1, h));
            drawArrow(dc, (int)(w * 0.5), h - 10, false);
            dc.DrawText(ft, new Point((int)(w * 0.5) + 3, h - 10 - 9));

            ft = new FormattedText("4sec.", System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, IoWPFPreferences.fontBold, 9, brushText);
            dc.DrawRectangle(brushGrid, null, new Rect((int)(w * 0.75), 0, 1, h));
            drawArrow(dc, (int)(w * 0.75), h - 10, false);
            dc.DrawText(ft, new Point((int)(w * 0.75) + 3, h - 10 - 9));

            dc.DrawRectangle(brushLine, null, new Rect(0, h - 10, w, 1));

            #region Selection
            string str = "";
            // When start equals end, both positions collapse onto that index.
            if (selStart <= selEnd)
            {
                // The selection is put in order so the rectangle width is never negative,
                // whichever way the user dragged.
                selStartPos = selStart * indexRatio;
                selEndPos = selEnd * indexRatio;

                // The length is the index span times 40 * 0.001, rounded to one decimal place. For
                // example, a span of 100 index units gives 4 sec.
                str = Math.Round((selEnd - selStart) * 40 * 0.001, 1) + " sec.";
            }
            if (selStart > selEnd)
            {
                selStartPos = selEnd * indexRatio;
                selEndPos = selStart * indexRatio;

                str = Math.Round((selStart - selEnd) * 40 * 0.001, 1) + " sec.";
            }

            dc.DrawRectangle(brushSelBkg, null, new Rect(selStartPos, 0, selEndPos - selStartPos, h));

            dc.DrawRectangle(brushSel, null, new Rect(selStartPos, 0, 1, h));
            dc.DrawRectangle(brushSel, null, new Rect(selEndPos, 0, 1, h));

            ft = new FormattedText(str, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, IoWPFPreferences.fontBold, 9, brushText);

            dc.DrawRectangle(brushLine, null, new Rect(selStartPos, h - 50, selEndPos - selStartPos, 1));
            drawArrow(dc, selStartPos, h - 50, false);
            drawArrow(dc, selEndPos, h - 50, true);

            // Centers the length label on the middle of the selection, above the bracket line at h
            // - 50.
            dc.DrawText(ft, new Point((int)(selStartPos - ft.Width * 0.5 + (selEndPos - selStartPos) * 0.5), h - 50 - 9));
            #endregion

            // Converts the distance from the pointer to the right edge into index units, then
            // seconds. For example, with a width of 800 and the pointer 200 px from the edge: 200
            // * 0.5 * 40 * 0.001 = 4 sec.
            str = Math.Round((w - mousePos.X) * wRatio * 40 * 0.001, 1) + " sec.";
            ft = new FormattedText(str, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, IoWPFPreferences.fontBold, 9, brushText);

            dc.DrawRectangle(Brushes.Red, null, new Rect(mousePos.X, 0, 1, h));
            // The bracket and label are drawn only while the pointer is left of the right edge.
            if (w - mousePos.X > 0)
            {
                dc.DrawRectangle(brushLine, null, new Rect(mousePos.X, h - 30, w - mousePos.X, 1));
                drawArrow(dc, mousePos.X, h - 30, false);
                dc.DrawText(ft, new Point((int)(mousePos.X - ft.Width * 0.5 + (w - mousePos.X) * 0.5), h - 30 - 9));
            }
        }
        /// <summary>
        /// Builds a small arrowhead from two 1-px bars of height 3 and 5 that widen away from x, so
        /// the tip sits at x. toRight puts the bars left of x, so it points right; otherwise they
        /// sit right of x and it points left.
        /// </summary>
        private void drawArrow(DrawingContext dc, double x, double y, bool toRight)
        {
            if (toRight)
            {
                dc.DrawRectangle(brushLine, null, new Rect(x - 2, y - 2, 1, 5));
                dc.DrawRectangle(brushLine, null, new Rect(x - 1, y - 1, 1, 3));
            }
            else
            {
                dc.DrawRectangle(brushLine, null, new Rect(x + 2, y - 2, 1, 5));
                dc.DrawRectangle(brushLine, null, new Rect(x + 1, y - 1, 1, 3));
            }
        }
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            // The zero-width guard avoids dividing by zero. Until a real width arrives, both
            // ratios stay 0, so every selection maps to x = 0.
            if (this.ActualWidth > 0)
            {
                indexRatio = (this.ActualWidth / 400);
                wRatio = 400 / this.ActualWidth;
            }
            base.OnRenderSizeChanged(sizeInfo);
        }
    }
}
