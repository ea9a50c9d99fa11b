/*
 * Drives a pixel shader, loaded from ShaderEffects/BoxSelectionEffect.ps in this assembly, with a
 * box and an overlay colour. SetBox takes two drag points in an element's coordinates and orders
 * them into a positive-size rectangle, which it keeps in SelectionBox. It then writes that
 * rectangle's left, top, right and bottom edges, as fractions of the element's size, into constant
 * registers 0 to 3. Reset zeroes those four values, and ColorOverlay feeds register 4.
 */
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace WelroNex.WPF.Gfx.Animation
{
    using Gfx = System.Windows.Media;

    public class BoxSelectionEffect : ShaderEffect
    {
        /// <summary>
        /// Holds the last box in element units. Because this is a public field, assignments to
        /// SelectionBox.X and the like change the stored struct itself.
        /// </summary>
        public Rect SelectionBox;

        public BoxSelectionEffect()
        {
            PixelShader = _pixelShader;

            // Change callbacks run only when a value changes, so each register is pushed once
            // here. This gives the shader the registered defaults: 1.0 for the box and transparent
            // black for the overlay.
            UpdateShaderValue(InputProperty);
            UpdateShaderValue(BoxXProperty);
            UpdateShaderValue(BoxYProperty);
            UpdateShaderValue(BoxWProperty);
            UpdateShaderValue(BoxHProperty);
            UpdateShaderValue(ColorOverlayProperty);
        }

        public void Reset()
        {
            // Sets zero rather than the registered default of 1.0, and leaves SelectionBox at its
            // last value.
            BoxX = 0;
            BoxY = 0;
            BoxW = 0;
            BoxH = 0;
        }

        public void SetBox(Point start, Point end, FrameworkElement uiElement)
        {
            double x = start.X;
            double y = start.Y;
            double width = end.X - start.X;
            double height = end.Y - start.Y;

            // A drag up or to the left gives a negative extent. Flipping the sign and moving the
            // origin back keeps the same box: start.X 100 and end.X 40 give width 60 at x 40. Rect
            // also throws on a negative Width.
            if (width < 0)
            {
                width = -width;
                x -= width;
            }

            if (height < 0)
            {
                height = -height;
                y -= height;
            }

            SelectionBox.X = x;
            SelectionBox.Y = y;
            SelectionBox.Width = width;
            SelectionBox.Height = height;

            // Example: x 40 and width 60 on an element 200 wide give BoxX 0.2 and BoxW 0.5,
            // because BoxW and BoxH hold the right and bottom edges, not sizes. ActualWidth and
            // ActualHeight must be nonzero, so the element has to be laid out first.
            BoxX = x / uiElement.ActualWidth;
            BoxY = y / uiElement.ActualHeight;
            BoxW = BoxX + width / uiElement.ActualWidth;
            BoxH = BoxY + height / uiElement.ActualHeight;
        }

        public Brush Input
        {
            get { return (Brush)GetValue(InputProperty); }
            set { SetValue(InputProperty, value); }
        }

        public double BoxX
        {
            get { return (double)GetValue(BoxXProperty); }
            set { SetValue(BoxXProperty, value); }
        }

        public double BoxY
        {
            get { return (double)GetValue(BoxYProperty); }
            set { SetValue(BoxYProperty, value); }
        }

        public double BoxW
        {
            get { return (double)GetValue(BoxWProperty); }
            set { SetValue(BoxWProperty, value); }
        }

        public double BoxH
        {
            get { return (double)GetValue(BoxHProperty); }
            set { SetValue(BoxHProperty, value); }
        }

        public Gfx.Color ColorOverlay
        {
            get { return (Gfx.Color)GetValue(ColorOverlayProperty); }
            set { SetValue(ColorOverlayProperty, value); }
        }

        public static readonly DependencyProperty InputProperty = ShaderEffect.RegisterPixelShaderSamplerProperty("Input", typeof(BoxSelectionEffect), 0);
        public static readonly DependencyProperty BoxXProperty = DependencyProperty.Register("BoxX", typeof(double), typeof(BoxSelectionEffect), new UIPropertyMetadata(1.0, PixelShaderConstantCallback(0)));
        public static readonly DependencyProperty BoxYProperty = DependencyProperty.Register("BoxY", typeof(double), typeof(BoxSelectionEffect), new UIPropertyMetadata(1.0, PixelShaderConstantCallback(1)));
        public static readonly DependencyProperty BoxWProperty = DependencyProperty.Register("BoxW", typeof(double), typeof(BoxSelectionEffect), new UIPropertyMetadata(1.0, PixelShaderConstantCallback(2)));
        public static readonly DependencyProperty BoxHProperty = DependencyProperty.Register("BoxH", typeof(double), typeof(BoxSelectionEffect), new UIPropertyMetadata(1.0, PixelShaderConstantCallback(3)));
        public static readonly DependencyProperty ColorOverlayProperty = DependencyProperty.Register("ColorOverlay", typeof(Gfx.Color), typeof(BoxSelectionEffect), new UIPropertyMetadata(Gfx.Color.FromArgb(0, 0, 0, 0), PixelShaderConstantCallback(4)));


        private static PixelShader _pixelShader = new PixelShader() { UriSource = IoAnimationUtils.MakePackUri("ShaderEffects/BoxSelectionEffect.ps") };
    }
}
