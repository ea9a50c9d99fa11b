/*
 * Radio button that follows the preference foreground color and can mark a search match. A
 * non-empty FoundHighlight tints the whole control and adds a stronger rounded box over the
 * matching characters of its content.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace WelroNex.WPF.Gui
{
    public class IoWPFControlRadioButton : RadioButton
    {
        /// <summary>
        /// Shared by all instances: this weaker tint covers the whole control, while
        /// brushHighlight1 covers only the matched text.
        /// </summary>
        private static System.Windows.Media.Brush brushHighlight = new SolidColorBrush(Color.FromArgb(80, 255, 255, 0));
        private static System.Windows.Media.Brush brushHighlight1 = new SolidColorBrush(Color.FromArgb(120, 255, 180, 0));
        private bool drawHighlight = false;
        private FormattedText ft;
        private string foundHighlight;
        public string FoundHighlight
        {

            get { return this.foundHighlight; }
            set
            {
                // Redraws only when the term actually changes; null and empty both switch the
                // highlight off.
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


        public IoWPFControlRadioButton() : base()
        {
            setColors();
            // Keeps the foreground in step whenever the preference colors change.
            IoWPFPreferences.ColorsChanged += new EventHandler(IoWPFPreferences_ColorsChanged);
        }

        void IoWPFPreferences_ColorsChanged(object sender, EventArgs e)
        {
            setColors();
        }

        private void setColors()
        {
            Foreground = IoWPFPreferences.ColorControlFgr;            
            this.InvalidateVisual();
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            if (drawHighlight && this.Content != null)
            {
                dc.DrawRoundedRectangle(brushHighlight, null, new Rect(0, 0, ActualWidth, ActualHeight), 5, 5);
                // Only the content is lowercased, so a match needs a lowercase term. For content
                // "Apply" and term "pl", index is 2 and the highlighted span covers two
                // characters.
                int index = this.Content.ToString().ToLower().IndexOf(this.foundHighlight);
                if (index > -1)
                {
                    // The text is laid out with the control's own font so the highlight geometry
                    // follows the real character widths.
                    ft = new FormattedText(this.Content.ToString(),
                        System.Globalization.CultureInfo.CurrentCulture,                        
                        this.FlowDirection,
                        new Typeface(this.FontFamily, this.FontStyle, this.FontWeight, this.FontStretch),
                        this.FontSize,
                        Foreground);
                    // Bounds of the matched span, measured from the padding corner.
                    var rect = ft.BuildHighlightGeometry(new System.Windows.Point(Padding.Left,Padding.Top), index, this.foundHighlight.Length).Bounds;

                    dc.DrawRoundedRectangle(brushHighlight1, null, rect, 5, 5);
                }
            }
        }
    }
}
