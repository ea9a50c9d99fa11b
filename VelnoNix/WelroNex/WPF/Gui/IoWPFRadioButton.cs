/*
 * A radio button that marks a search match in its label. Setting FoundHighlight to a non-empty
 * term sets drawHighlight and invalidates the control. OnRender then tints the whole control and,
 * if the term occurs in the lowercased content, also tints the glyph bounds of that match. Colors
 * come from IoWPFPreferences and are reapplied on each ColorsChanged event. Dispose removes that
 * subscription; until then the static event keeps the button referenced.
 */
using System;
using System.Drawing.Design;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WelroNex.WPF.Gui
{
    public class IoWPFRadioButton : RadioButton, IStringHighlightable, IDisposable
    {
        #region fields

        private bool drawHighlight;
        private FormattedText ft;
        private string foundHighlight;
        #endregion

        public void Dispose()
        {
            IoWPFPreferences.ColorsChanged -= new EventHandler(IoWPFPreferences_ColorsChanged);
            Foreground = null;
            Background = null;
            BorderBrush = null;
        }

        #region interface members

        public string FoundHighlight
        { get { return foundHighlight; }
            set
            {
                // Only a different value does any work, so setting the same term again neither
                // changes state nor redraws.
                if (!(value == foundHighlight))
                {
                    foundHighlight = value;
                    // A null value clears the highlight like the empty string.
                    if (!string.IsNullOrEmpty(foundHighlight))
                    {
                        drawHighlight = true;
                    }
                    else
                    {
                        drawHighlight = false;
                    }
                    InvalidateVisual();
                }
            }
        }

        public string Text
        {
            get { return Content.ToString(); }
        }
        #endregion

        public IoWPFRadioButton()
        {
            setColors();
            IoWPFPreferences.ColorsChanged +=
                new EventHandler(IoWPFPreferences_ColorsChanged);
        }

        private void IoWPFPreferences_ColorsChanged(object sender, EventArgs e)
        {
            setColors();
        }

        private void setColors()
        {
            Foreground = IoWPFPreferences.ColorControlFgr;
            BorderBrush = IoWPFPreferences.ColorControlFgr;
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);

            // draw highlight
            if (drawHighlight && Content != null)
            {
                dc.DrawRoundedRectangle(
                    IoWPFPreferences.BrushHighlight,
                    null,
                    new Rect(0, 0, ActualWidth, ActualHeight),
                    5, 5);

                // Matches against the lowercased content using the term as given, so the term is
                // expected in lower case. For content "Open File", the term "file" gives i = 5,
                // while "File" gives -1 and only the background tint is drawn.
                int i = Content.ToString().ToLower().IndexOf(foundHighlight);

                if (i > -1)
                {
                    // Lays out the content in the control's own font so the highlight geometry
                    // follows the real glyph positions; the width and height limits, with ellipsis
                    // trimming, keep it within the control.
                    ft = new FormattedText(
                        Content.ToString(),
                        CultureInfo.CurrentCulture,
                        FlowDirection,
                        new Typeface(
                            FontFamily,
                            FontStyle,
                            FontWeight,
                            FontStretch),
                        FontSize,
                        Foreground);

                    ft.MaxTextHeight = ActualHeight;
                    ft.MaxTextWidth = ActualWidth;
                    ft.Trimming = TextTrimming.CharacterEllipsis;

                    // Covers characters i to i + length - 1, starting at the padding origin. The
                    // result can be null, in which case only the background tint remains.
                    Geometry g = ft.BuildHighlightGeometry(
                        new Point(Padding.Left, Padding.Top),
                        i,
                        foundHighlight.Length);

                    Rect r;

                    if (g != null)
                    {
                        r = g.Bounds;

                        dc.DrawRoundedRectangle(
                        IoWPFPreferences.BrushHighlight1,
                        null,
                        r,

                        5, 5);
                    }

                    
                }
            }
        }
    }
}
