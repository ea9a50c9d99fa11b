/*
 * Adds DrawingContext extensions for rectangles with separately rounded corners, one-unit borders
 * with notched corners, and text with a one-unit outline. The rounded shape is one path of lines
 * and quarter arcs running clockwise. Each segment carries its own stroke flag, so chosen sides
 * can be left unstroked while the fill still covers the whole shape.
 */
using System.Windows;
using System.Windows.Media;
using System.Globalization;

namespace System.Windows.Media
{
    public static class NordeDexExtensions
    {
        #region RoundRect
        public static void DrawRoundRectEx(this DrawingContext dc,
                                                Brush brush, Pen pen, Rect rect,
                                                double roundUR, double roundBR, double roundBL, double roundUL)
        {
            // With all stroke flags false, the pen draws nothing and only the brush fills the
            // shape.
            DrawRoundRectEx(dc, brush, pen, rect, roundUR, roundBR, roundBL, roundUL, false, false, false, false);
        }

        public static void DrawRoundRectEx(this DrawingContext dc,
                                                Brush brush, Pen pen, Rect rect,
                                                double roundUR, double roundBR, double roundBL, double roundUL,
                                                bool storke)
        {
            // One flag applies to all four sides.
            DrawRoundRectEx(dc, brush, pen, rect, roundUR, roundBR, roundBL, roundUL, storke, storke, storke, storke);
        }

        public static void DrawRoundRectEx(this DrawingContext dc,
                                                Brush brush, Pen storke, Rect rect,
                                                double roundUR, double roundBR, double roundBL, double roundUL,
                                                bool storkeU, bool storkeR, bool storkeB, bool storkeL)
        {

            PathGeometry pge = new PathGeometry();
            PathFigure pf = new PathFigure();

            // The path starts where the upper-left corner ends on the top edge and runs clockwise.
            // A radius of 0 makes an arc end where it starts, giving a square corner.
            pf.StartPoint = new Point(rect.X + roundUL, rect.Y);

            PathSegment seg = new LineSegment(new Point(rect.X + rect.Width - roundUR, rect.Y), storkeU);
            // Freezing each segment makes it unchangeable, so WPF can skip change tracking for it.
            seg.Freeze();
            pf.Segments.Add(seg);

            // Both right-hand corner arcs use storkeR and both left-hand ones use storkeL, so the
            // top and bottom flags cover only the straight edges. Each arc's rotation angle has no
            // effect because its size is circular.
            seg = new ArcSegment(new Point(rect.X + rect.Width, rect.Y + roundUR), new Size(roundUR, roundUR), 0, false, SweepDirection.Clockwise, storkeR);
            seg.Freeze();
            pf.Segments.Add(seg);

            seg = new LineSegment(new Point(rect.X + rect.Width, rect.Y + rect.Height - roundBR), storkeR);
            seg.Freeze();
            pf.Segments.Add(seg);

            seg = new ArcSegment(new Point(rect.X + rect.Width - roundBR, rect.Y + rect.Height), new Size(roundBR, roundBR), 90, false, SweepDirection.Clockwise, storkeR);
            seg.Freeze();
            pf.Segments.Add(seg);

            seg = new LineSegment(new Point(rect.X + roundBL, rect.Y + rect.Height), storkeB);
            seg.Freeze();
            pf.Segments.Add(seg);

            seg = new ArcSegment(new Point(rect.X, rect.Y + rect.Height - roundBL), new Size(roundBL, roundBL), 180, false, SweepDirection.Clockwise, storkeL);
            seg.Freeze();
            pf.Segments.Add(seg);

            seg = new LineSegment(new Point(rect.X, rect.Y + roundUL), storkeL);
            seg.Freeze();
            pf.Segments.Add(seg);

            seg = new ArcSegment(new Point(rect.X + roundUL, rect.Y), new Size(roundUL, roundUL), 270, false, SweepDirection.Clockwise, storkeL);
            seg.Freeze();
            pf.Segments.Add(seg);

            pf.Freeze();

            pge.Figures.Add(pf);
            pge.Freeze();

            // The flattened geometry replaces the arcs with straight-line approximations before
            // drawing.
            dc.DrawGeometry(brush, storke, pge.GetFlattenedPathGeometry());
        }
        #endregion

        #region Rect
        /// <summary>
        /// Draws a frame of four filled bars of the given thickness just inside rect, overlapping
        /// at the corners. Example: a 10 by 5 rect with width 1 gives top and bottom bars 10 wide
        /// and left and right bars 5 tall, with the right bar starting at x + 9.
        /// </summary>
        public static void DrawRectangeStorke(this DrawingContext dc, Rect rect, Brush storke, double width = 1)
        {
            dc.DrawRectangle(storke, null, new Rect(rect.X, rect.Y, rect.Width, width));
            dc.DrawRectangle(storke, null, new Rect(rect.X, rect.Y, width, rect.Height));
            dc.DrawRectangle(storke, null, new Rect(rect.X + rect.Width - width, rect.Y, width, rect.Height));
            dc.DrawRectangle(storke, null, new Rect(rect.X, rect.Y + rect.Height - width, rect.Width, width));
        }
        #endregion

        #region RoundStorkeUI
        public static void DrawRoundStorke(this DrawingContext dc, Rect rect, Brush storke, Brush storke1)
        {
            const double _width = 1.0;

            // Needs more than two units each way so the side bars get positive lengths, since Rect
            // rejects negative sizes. Smaller boxes fall back to a plain frame.
            if (rect.Width > _width * 2 && rect.Height > _width * 2)
            {
                // The four side bars stop one unit short of each corner, leaving the corner pixels
                // empty.
                dc.DrawRectangle(storke, null, new Rect(rect.X + _width, rect.Y, rect.Width - _width * 2, _width));
                dc.DrawRectangle(storke, null, new Rect(rect.X, rect.Y + _width, _width, rect.Height - 2 * _width));
                dc.DrawRectangle(storke, null, new Rect(rect.X + rect.Width - _width, rect.Y + _width, _width, rect.Height - 2 * _width));
                dc.DrawRectangle(storke, null, new Rect(rect.X + _width, rect.Y + rect.Height - _width, rect.Width - _width * 2, _width));

                // One square of storke1 then sits diagonally inside each empty corner. Example: a
                // 10 by 6 rect puts them at offsets (1,1), (8,1), (1,4) and (8,4).
                dc.DrawRectangle(storke1, null, new Rect(rect.X + _width, rect.Y + _width, _width, _width));
                dc.DrawRectangle(storke1, null, new Rect(rect.X + rect.Width - _width * 2, rect.Y + _width, _width, _width));
                dc.DrawRectangle(storke1, null, new Rect(rect.X + _width, rect.Y + rect.Height - 2 * _width, _width, _width));
                dc.DrawRectangle(storke1, null, new Rect(rect.X + rect.Width - _width * 2, rect.Y + rect.Height - _width * 2, _width, _width));
            }
            else
            {
                dc.DrawRectangeStorke(rect, storke, _width);
            }
        }
        #endregion

        #region TextDrawOutlined
        /// <summary>
        /// Static and overwritten on every call, so these fields hold only the last text drawn and
        /// are shared by all callers.
        /// </summary>
        private static FormattedText _dtoFt;
        private static FormattedText _dtoFt1;
        public static void DrawTextOutlined(this DrawingContext dc, string text, Typeface font, double size, Point position, Brush brush, Brush brushOutline)
        {
            _dtoFt = new FormattedText(text, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, font, size, brush);
            _dtoFt1 = new FormattedText(text, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, font, size, brushOutline);

            // The outline copy is drawn at the eight one-unit offsets around the position, then
            // the main text goes on top so only the halo shows.
            dc.DrawText(_dtoFt1, new Point(position.X - 1, position.Y - 1));
            dc.DrawText(_dtoFt1, new Point(position.X + 1, position.Y + 1));
            dc.DrawText(_dtoFt1, new Point(position.X - 1, position.Y + 1));
            dc.DrawText(_dtoFt1, new Point(position.X + 1, position.Y - 1));
            dc.DrawText(_dtoFt1, new Point(position.X - 1, position.Y));
            dc.DrawText(_dtoFt1, new Point(position.X + 1, position.Y));
            dc.DrawText(_dtoFt1, new Point(position.X, position.Y + 1));
            dc.DrawText(_dtoFt1, new Point(position.X, position.Y - 1));
            dc.DrawText(_dtoFt, position);
        }
        #endregion
    }
}
