/*
 * Draws a progress bar directly in OnRender: a translucent dark background, a fill scaled by
 * Progress, a border, and an optional centered percentage label. Each property setter calls
 * InvalidateVisual so the next render pass uses the new value. The border brushes are static and
 * shared by all instances, and every constructor call fills them again through CreateBorder.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.ComponentModel;
using System.Globalization;

namespace WelroNex.WPF.Gui
{
    public class IoWPFProgressBar : Control
    {
        #region Properties

        public FormattedText ft;

        #region Static Color Attributions

        /// <summary>
        /// Alpha 51 of 255 gives black at about 20% opacity behind the fill.
        /// </summary>
        static readonly Brush brushBkg = new SolidColorBrush(Color.FromArgb(51, 0, 0, 0));

        /// <summary>
        /// Defaults to true, so the percentage label appears only after HideText is set to false.
        /// </summary>
        bool hideText = true;
        [Category(" IO Design"), Browsable(true), DefaultValue(true)]
        public bool HideText
        {
            get { return this.hideText; }
            set
            {
                if (this.hideText != value)
                {
                    this.hideText = value;
                    this.InvalidateVisual();
                }
            }
        }


        internal static Brush brushBorder, brushBorderA, brushBorderFocused, brushBorderAFocused;
        /// <summary>
        /// Virtual, so a subclass can supply its own border brushes.
        /// </summary>
        internal virtual void CreateBorder() { VelnoNixStyles.CreateBorder(out brushBorder, out brushBorderA, out brushBorderFocused, out brushBorderAFocused); }

        
        bool roundCorners = false;
        [Category(" IO Design")]
        public bool RoundCorners
        {
            get { return roundCorners; }
            set
            {
                if (roundCorners != value)
                {
                    roundCorners = value;
                    this.InvalidateVisual();
                }
            }
        }
        
        #endregion

        Brush brushProgress = Brushes.GreenYellow;
        public Brush BrushProgress
        {
            get { return this.brushProgress; }
            set {
                this.brushProgress = value;
                this.InvalidateVisual();
            }
        }
        /// <summary>
        /// A fraction of the full width: 0.5 on a 200-pixel-wide control fills 100 pixels and
        /// labels as "50.0%".
        /// </summary>
        double progress = 0;
        public double Progress
        {
            get { return this.progress; }
            set
            {
                this.progress = value;
                this.InvalidateVisual();
            }
        }

        #endregion

        #region Constructor

        public IoWPFProgressBar()
        {
            CreateBorder();
        }
        
        #endregion

        #region Render

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);

            dc.DrawRectangle(brushBkg, null, new Rect(0, 0, this.ActualWidth, this.ActualHeight));
            dc.DrawRectangle(this.BrushProgress, null, new Rect(0, 0, this.ActualWidth * this.progress, this.ActualHeight));

            // Rounded corners use both border brushes; otherwise a 1-pixel rectangular stroke uses
            // only brushBorder.
            if (roundCorners)
                dc.DrawRoundStorke(new Rect(0, 0, this.ActualWidth, this.ActualHeight), brushBorder, brushBorderA);
            else dc.DrawRectangeStorke(new Rect(0, 0, this.ActualWidth, this.ActualHeight), brushBorder, 1);
            if (!this.hideText)
            {
                // Format "f1" keeps one decimal, so 0.4567 shows as "45.7%", with the current
                // culture's decimal separator.
                ft = new FormattedText((progress * 100).ToString("f1") + "%", CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight, IoWPFPreferences.fontBold, 8, Brushes.Black);

                // Subtracting half the measured text size from the control's center centers the
                // label both ways.
                dc.DrawText(ft, new Point(this.ActualWidth * 0.5 - ft.Width * 0.5, this.ActualHeight * 0.5 - ft.Height * 0.5));
            }
        }

        #endregion
    }
}
