/*
 * Draws a themed label that can mark a search string inside its text. Colors come from
 * IoWPFPreferences at construction and again on every ColorsChanged. A non-empty FoundHighlight
 * turns on a pass in OnRender that fills the whole label and then draws a stronger box around the
 * first match in the content.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WelroNex.WPF.Gfx;
using System.Globalization;

namespace WelroNex.WPF.Gui
{
    public class IoWPFControlLabel : System.Windows.Controls.Label, IStringHighlightable, IDisposable
    {
        FormattedText ft;
        String foundHighlight;
        /// <summary>
        /// Only a changed value does any work: a non-empty string turns highlighting on, null or
        /// empty turns it off, and then a redraw is requested.
        /// </summary>
        public String FoundHighlight { get { return foundHighlight; } set { if (value != foundHighlight) { foundHighlight = value; if (!String.IsNullOrEmpty(foundHighlight)) drawHighlight = true; else drawHighlight = false; this.InvalidateVisual(); } } }
        bool drawHighlight;

        public String Text { get { return this.Content.ToString(); } }

        /// <summary>
        /// ColorsChanged is a static event and keeps this label referenced until the handler is
        /// removed here.
        /// </summary>
        public void Dispose()
        {
            IoWPFPreferences.ColorsChanged -= new EventHandler(IoWPFPreferences_ColorsChanged);
            this.Foreground = null;
            this.Background = null;
            this.BorderBrush = null;
        }

        public IoWPFControlLabel()
        {
            setColors();
            IoWPFPreferences.ColorsChanged += new EventHandler(IoWPFPreferences_ColorsChanged);
        }

        void IoWPFPreferences_ColorsChanged(object sender, EventArgs e)
        {
            setColors();
        }

        void setColors()
        {
            this.Foreground = IoWPFPreferences.ColorControlFgr;
            this.BorderBrush = IoWPFPreferences.ColorControlFgr;
            this.InvalidateVisual();
        }

        protected override void OnRender(DrawingContext dc)
        {
            // What is drawn here lies beneath the label's content, which child visuals render, so
            // both highlight fills sit behind the text.
            base.OnRender(dc);

            if (drawHighlight && this.Content != null)
            {
                dc.DrawRoundedRectangle(IoWPFPreferences.BrushHighlight, null, new Rect(0, 0, this.ActualWidth, this.ActualHeight), 5, 5);
                // Finds the first occurrence of the highlight text in a lowercased copy of the
                // content. An index of -1 means no match, and then only the full-label fill is
                // drawn.
                int index = this.Content.ToString().ToLower().IndexOf(foundHighlight);

                if (index > -1)
                {
                    // The text is measured with the label's own font, size and bounds, starting at
                    // the padding offset, so the match box lines up with the displayed text.
                    ft = new FormattedText(this.Content.ToString(), CultureInfo.CurrentCulture, this.FlowDirection, new Typeface(this.FontFamily, this.FontStyle, this.FontWeight, this.FontStretch), this.FontSize, this.Foreground);
                    ft.MaxTextHeight = this.ActualHeight;
                    ft.MaxTextWidth = this.ActualWidth;
                    ft.Trimming = TextTrimming.CharacterEllipsis;
                    Geometry g = ft.BuildHighlightGeometry(new Point(this.Padding.Left, this.Padding.Top), index, foundHighlight.Length);
                    Rect geoRect;

                    if (g != null)
                    {
                        geoRect = g.Bounds;
                        dc.DrawRoundedRectangle(IoWPFPreferences.BrushHighlight1, null, geoRect, 5, 5);
                    }
                }
            }
        }
    }
}
