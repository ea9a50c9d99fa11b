using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;

namespace WelroNex.WPF.Gui
{
    /// <summary>
    /// Class that creates a card, which the power actually behind cardview
    /// </summary>
    public class IoWPFCard : IoWPFControl
    {

        // THis is based on the width/height of the square at the top of a card.  It also simulates the amount of scrunching
        // that happens when you click on arrow for the xaml resource VelnoNixStyles.CardArrow
        const double space = 2;

        /// <summary>
        /// The Drop Shadow that is displayed behind the cards.
        /// </summary>
        static DropShadowEffect shadow;

        /// <summary>
        /// Gets the DropShadow
        /// </summary>
        public static DropShadowEffect Shadow
        {
            // Built once on first use and frozen, so one effect is shared by every card.
            get
            {
                if (shadow == null)
                {
                    shadow = new DropShadowEffect();
                    shadow.Color = Colors.Black;
                    shadow.Opacity = 0.5;
                    shadow.ShadowDepth = 3;
                    shadow.Direction = 315;
                    shadow.BlurRadius = 5;
                    shadow.Freeze();
                }
                return shadow;
            }
        }

        /// <summary>
        /// The background brush when the card is not selected
        /// </summary>
        internal Brush brushCardBkg;

        /// <summary>
        /// The background brush when the card is selected
        /// </summary>
        internal Brush brushCardSelectedBkg;

        /// <summary>
        /// Determines whether the border should be displayed in the shape of a card, or in the shape of an arrow, like for the Binding Preferences
        /// </summary>
        bool renderAsArrow;

        /// <summary>
        /// Determines whether z-index should be setup at all.  (cards on the left are displayed on top of cards on the right, since they're potentially more important)
        /// </summary>
        bool doZIndex = true;

        /// <summary>
        /// The maximum size of the card
        /// </summary>
        double maxSize = 200;

        /// <summary>
        /// The minimum size of the card
        /// </summary>
        double minSize = 100;

        /// <summary>
        /// The minimum size of a card (fully compressed)
        /// </summary>
        public double MinSize
        {
            get { return minSize; }
            set { minSize = value; }
        }

        /// <summary>
        /// The maximum size of the card (from actual widget)
        /// </summary>
        public double MaxSize
        {
            get { return maxSize; }
            set { maxSize = value; }
        }

        /// <summary>
        /// Determines whether the card should be rendered as an arrow, used in The Binding Preferences
        /// </summary>
        public bool RenderAsArrow
        {
            get { return renderAsArrow; }
            set
            {
                renderAsArrow = value;
                InvalidateVisual();
            }
        }
        /// <summary>
        /// Constructor, displays a drop shadow, and is dragable
        /// </summary>
        public IoWPFCard()
        {
            TextAlignment = TextAlignment.Justify;
            TextVerticalAlignment = VerticalAlignment.Top;
            Dragable = true;
            // Every card carries the same drag data.
            DragData = "Rolo";
            Effect = Shadow;
            ClipToBounds = false;
            RoundCorners = true;
            Selectable = false;
            // These fields are still null here unless CreateBkg already ran from the base
            // constructor; if it has not, Freeze throws.
            brushCardBkg.Freeze();
            brushCardSelectedBkg.Freeze();
            Loaded += new RoutedEventHandler(IoWPFCard_Loaded);
        }

        /// <summary>
        /// Disposes this card
        /// </summary>
        public override void Dispose()
        {
            Loaded -= new RoutedEventHandler(IoWPFCard_Loaded);
            Effect = null;
            Background = null;
            base.Dispose();
        }

        /// <summary>
        /// The counting integere for the zindex, so cards on the left get seen before the cards on the right
        /// </summary>
        static int zindex = 999999;

        /// <summary>
        /// gets the z index in, will make sure you don't invert your z indeces ;-)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void IoWPFCard_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                //BUG: Don't' know why this happens, but sometimes an exception is thrown the first time this loads
                if (doZIndex)
                {
                    System.Windows.Controls.Panel.SetZIndex(this, zindex--);
                    doZIndex = false;
                }
            }
            catch { }
        }

        /// <summary>
        /// Handles color preferences
        /// </summary>
        public override void CreateBkg()
        {
            // New brushes are made on every preference change and frozen before the base redraws
            // with them.
            VelnoNixStyles.CreateCardBkg(out brushCardBkg);
            VelnoNixStyles.CreateCardSelectedBkg(out brushCardSelectedBkg);
            brushCardBkg.Freeze();
            brushCardSelectedBkg.Freeze();
            base.CreateBkg();
        }

        /// <summary>
        /// Draws the background, but takes away 2 pixels from each side, and leaves an opening for the text at the top
        /// </summary>
        /// <param name="dc"></param>
        /// <param name="fillBounds"></param>
        /// <param name="borderBounds"></param>
        protected override void DrawBackground(DrawingContext dc, ref Rect fillBounds, ref Rect borderBounds)
        {
            if (fillBounds.Width > 2 * space)
            {
                // The X offset here is zero, so width shrinks by 4 and only the right side moves.
                // Example: width 100 at X 0 gives width 96 at X 0.
                fillBounds.X += space - space;
                fillBounds.Width = fillBounds.Width - 2 * space;
            }
            if (borderBounds.Width > 2 * space)
            {
                borderBounds.X += space - space;
                borderBounds.Width = borderBounds.Width - 2 * space;
            }

            // The body is filled from Y 20 down, with a 1-unit overlap into the 20-unit header
            // band.
            double save = fillBounds.Height;
            double saveY = fillBounds.Y;
            fillBounds.Y = 20;
            fillBounds.Height = save - 19;
            if (selected)
                dc.DrawRectangle(brushCardSelectedBkg, null, fillBounds);
            else
                dc.DrawRectangle(brushCardBkg, null, fillBounds);
            fillBounds.Y = saveY;
            // The base then draws only the top 20-unit header.
            fillBounds.Height = 20;
            base.DrawBackground(dc, ref fillBounds, ref borderBounds);
            // Only Height is restored. Y was already reset, and Width stays reduced for the border
            // drawn next.
            fillBounds.Height = save;


        }

        /// <summary>
        /// Render the border, but make sure it leaves room for the bkg
        /// </summary>
        /// <param name="dc"></param>
        /// <param name="boundsFill"></param>
        /// <param name="boundsBorder"></param>
        protected override void DrawTheBorder(DrawingContext dc, ref Rect boundsFill, ref Rect boundsBorder)
        {
            base.DrawTheBorder(dc, ref boundsFill, ref boundsBorder);
            if (renderAsArrow)
            {
                // right comes from the fill bounds, which DrawBackground has already narrowed.
                double right = boundsFill.Width + boundsFill.X;

                //Clear the right side, so that the border below is gone
                if (Selected)
                    dc.DrawRectangle(brushSelectedBkg, null, new Rect(right - 1, 1, space, 20));
                else
                    dc.DrawRectangle(brushBkg, null, new Rect(right - 1, 1, space, 20));

                //Draw the arrow line around the parts
                Point[] p = new Point[4];
                // The arrow runs from Y 1 out 10 units to Y 11 and back to Y 21, covering the
                // 20-unit header.
                p[0] = new Point(right - 1 + 1, 1);
                p[1] = new Point(right - 1 + 10 + 1, 11);
                p[2] = new Point(right - 1 + 1, 21);
                   
                PathGeometry path = new PathGeometry();
                PathFigure figure = new PathFigure();
                figure.StartPoint = p[0];
                figure.Segments.Add(new LineSegment(p[1], true));
                figure.Segments.Add(new LineSegment(p[2], true));
                path.Figures.Add(figure);
                // Frozen geometry is immutable, so it can be handed to the drawing context.
                figure.Freeze();
                path.Freeze();

                //draw the arrow's solid parts
                if (!IsFocused)
                {
                    if (Selected)
                        dc.DrawGeometry(brushSelectedBkg, new Pen(brushBorder, 1), path);
                    else
                        dc.DrawGeometry(brushBkg, new Pen(brushBorder, 1), path);
                }
                else
                {
                    if (Selected)
                        dc.DrawGeometry(brushSelectedBkg, new Pen(brushBorderFocused, 1), path);
                    else
                        dc.DrawGeometry(brushBkg, new Pen(brushBorderFocused, 1), path);
                }
            }

            
        }

        /// <summary>
        /// Overridden to expand this card as you enter it
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            // The animation starts from ActualWidth, so a card mid-animation carries on from where
            // it is.
            DoubleAnimation s = new DoubleAnimation(ActualWidth, maxSize, TimeSpan.FromSeconds(FadeOutSpeed));
            BeginAnimation( WidthProperty, s);
            base.OnMouseEnter(e);
        }

        /// <summary>
        /// Overridden to contract the card to a default size as the mouse leaves
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            // The card animates back to minSize, not to its width before the mouse entered.
            DoubleAnimation s = new DoubleAnimation(ActualWidth, minSize, TimeSpan.FromSeconds(FadeOutSpeed));
            BeginAnimation(WidthProperty, s);
            base.OnMouseLeave(e);
        }
    }
}
