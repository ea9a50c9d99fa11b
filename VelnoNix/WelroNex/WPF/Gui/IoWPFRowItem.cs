/*
 * Draws a fixed-height row for lists: background, selected background and font brushes come from
 * VelnoNixStyles and IoWPFPreferences, a colored square can mark the left edge, and a one-pixel
 * line runs along the bottom. Every constructor runs init first and then applies the text, group,
 * image or color it was given. Id parity sets Alt for alternating rows.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System;
using WelroNex.WPF.Gfx;


namespace WelroNex.WPF.Gui
{
	public class IoWPFRowItem : IoWPFControl
	{
		public bool Alt = false; //alternating colored 


		private int id;
		public int Id
		{
			get { return id; }
			set
			{
				// Even ids set Alt and odd ids clear it: Id 4 gives true, Id 5 gives false.
				if (value % 2 == 0)
					Alt = true;
				else
					Alt = false;
				id = value;
			}
		}

		public Color ColorId
		{
			get { return colorId; }
			set
			{
				colorId = value;

				this.InvalidateVisual();
			}
		}
		/// <summary>
		/// Black is the marker for no color: DrawAfterBackground skips drawing for it, so a true
		/// black can never be shown.
		/// </summary>
		private Color colorId = Colors.Black;

        LinearGradientBrush brush;  //GC efficient preallocations these often get called..
        Color c1;
        Color c2;
        GradientStop gs1;
        GradientStop gs2;
        Rect rect;

		/// <summary>
		/// Item presentation class for lists and trees.
		/// </summary>
		public IoWPFRowItem()
		{
            init();
		}

		public IoWPFRowItem(string text)
		{
            init();
			Text = text;
		}

        public IoWPFRowItem(string text, string groupId)
        {
            init();
            Text = text;
            GroupId = groupId;
        }

        public IoWPFRowItem(string text, string groupId, System.Windows.Media.Imaging.BitmapSource image)
        {
            init();
            Text = text;
            GroupId = groupId;
            Image = image;
        }

        public IoWPFRowItem(string text, string groupId, System.Windows.Media.Imaging.BitmapSource image, Color colorId)
        {
            init();
            Text = text;
            GroupId = groupId;
            Image = image;
            ColorId = colorId;
        }

        public IoWPFRowItem(string text, string groupId, Color colorId)
        {
            init();
            Text = text;
            GroupId = groupId;
            ColorId = colorId;
        }

        void init()
        {
            this.TextAlignment = TextAlignment.Left;
            // With DrawBorder off, DrawAfterBackground uses its unbordered square.
            this.DrawBorder = false;
			this.Selectable = false;

            this.Focusable = true;
            this.Dragable = true;
            this.RoundCorners = false;
            this.Height = 20;

        }

        public override void CreateBkg()
        {
            VelnoNixStyles.CreateRowItemBkg(out brushBkg);
        }

        public override void CreateSelectedBkg()
        {
            VelnoNixStyles.CreateRowItemSelectedBkg(out brushSelectedBkg);
        }

        public override void CreateFont()
        {
            brushFont = IoWPFPreferences.ColorControlFgr;
            brushFontSelected = IoWPFPreferences.ColorSelectedFgr;
        }

        protected override Typeface GetFont()
        {
            return IoWPFPreferences.fontNormal;
        }

        protected override void DrawAfterBackground(System.Windows.Media.DrawingContext dc)
        {
			if (colorId == Colors.Black) return;

			// A new brush and new stops are made on every render and frozen once filled; these
			// fields only hold the latest ones.
			brush = new LinearGradientBrush();

			// The two shades come from IoWPFColorUtils.ReColorL at factors 1 and 0.8; with the
			// brush's default start and end points the gradient runs diagonally.
			c1 = IoWPFColorUtils.ReColorL(colorId,1f);
			c2 = IoWPFColorUtils.ReColorL(colorId, 0.8f);

			gs1 = new GradientStop(c1, 0);
			gs2 = new GradientStop(c2, 1);

			brush.GradientStops.Add(gs1);
			brush.GradientStops.Add(gs2);
			gs1.Freeze();
			gs2.Freeze();
			brush.Freeze();

			// A square as wide as the row is high: for a 20-pixel row without border this is at
			// 0,0 with size 20 by 22, and with a border it is inset to 1,1 with size 18 by 20.
			if (DrawBorder && ActualHeight > 2)
				rect = new Rect(1, 1, ActualHeight - 2, ActualHeight);
			else rect = new Rect(0, 0, ActualHeight, ActualHeight+2);

            dc.DrawRectangle(brush, null, rect);
        }

        protected override void DrawTheBorder(DrawingContext dc, ref Rect boundsFill, ref Rect boundsBorder)
        {
            // Ignores the passed bounds and draws only a one-pixel line across the bottom of the
            // row.
            dc.DrawRectangle(brushBorderA, null, new Rect(0, this.ActualHeight - 1, this.ActualWidth, 1));
        }

    }

}
