/*
 * Draws a non-selectable, non-clickable group panel with rounded corners and a 15-pixel label
 * strip along its bottom edge, where the group's text is placed. OnSetCommandTargets passes a
 * command target down to the IoWPFControl children of a Grid or Canvas content.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Linq;

namespace WelroNex.WPF.Gui
{
    public class IoWPFToolGroup : IoWPFControl
    {
        /// <summary>
        /// Frozen and shared by all groups; darkens the label strip from top to bottom.
        /// </summary>
        static readonly LinearGradientBrush brushToolHeader = new LinearGradientBrush
        {
            GradientStops = 
                { 
                    (GradientStop)new GradientStop(Color.FromArgb(70, 0,0,0),0).GetAsFrozen(),
                    (GradientStop)new GradientStop(Color.FromArgb(100, 0,0,0),1).GetAsFrozen()
                },
            StartPoint = new Point(0, 0),
            EndPoint = new Point(0, 1)
        }.GetAsFrozen() as LinearGradientBrush;

        public IoWPFToolGroup()
        {
            this.RoundCorners = true;
            this.Selectable = false;
            this.Focusable = false;
            this.FadeInSpeed = 0.5d;
            this.FadeOutSpeed = 0.5d;
            this.fontSize = 10d;

            this.Margin = new Thickness(2, 2, 2, 2);
            this.ClickAble = false;
        }

        /// <summary>
        /// Left empty, so no background brush is built here.
        /// </summary>
        public override void CreateBkg()
        {
        }

        public override void CreateHover()
        {
            brushHover = new SolidColorBrush(Color.FromArgb(110, 255, 255, 255));
            // Starts fully transparent, so the hover tint is not visible until its opacity is
            // raised.
            brushHover.Opacity = 0;
        }

        protected override void DrawAfterBackground(System.Windows.Media.DrawingContext dc)
        {
            // Guards against negative sizes, which Rect rejects. For a 100 by 60 group the strip
            // sits at 1,45 with size 98 by 15, filled with the form color and then overlaid with
            // the header gradient.
            if (this.ActualHeight - 15 > 0 && this.ActualWidth-2 > 0)
            {
                dc.DrawRectangle(IoWPFPreferences.ColorFormBkg, null, new Rect(1, this.ActualHeight - 15, this.ActualWidth-2, 15));

                dc.DrawRectangle(brushToolHeader, null,
                    new Rect(1,
                        this.ActualHeight - 15,
                        this.ActualWidth - 2,
                        15));
            }
        }

        public override void CreateFont()
        {
            brushFont = Brushes.White;
            brushFontSelected = Brushes.White;
        }

        protected override Typeface GetFont()
        {
            return IoWPFPreferences.fontSlim;
        }

        internal override System.Windows.Point TextPosition()
        {
            // Places the text one pixel below the strip's top edge; groups 15 pixels high or less
            // put it at the origin.
            if (this.ActualHeight > 15)
                return new Point(base.TextPosition().X, this.ActualHeight - 14);

            return new Point(0, 0);
        }

        /// <summary>
        /// Method used to provide children with 
        /// setcommands commandInput target
        /// mainly from the propertyEditor
        /// </summary>
		public virtual void OnSetCommandTargets(IInputElement inputElement)
        {
            // The exact type check excludes classes derived from Grid or Canvas, and only direct
            // children are updated, not nested ones.
            if (
                ((this.Content != null)
                &&
                ((this.Content.GetType()==typeof(System.Windows.Controls.Grid))
                || (this.Content.GetType()==typeof(System.Windows.Controls.Canvas)))))
            foreach (IoWPFControl _child in ((System.Windows.Controls.Panel)Content).Children.OfType<IoWPFControl>())
            {    
                _child.CommandTarget = inputElement;
            }
        }

    }
}
