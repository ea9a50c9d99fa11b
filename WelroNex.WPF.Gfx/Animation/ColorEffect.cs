/*
 * Wraps the pixel shader ColorEffect.ps as a WPF effect over the Input brush, which is sampler
 * register 0. RedColor, GreenColor and BlueColor go to constant registers 0 to 2 and Alpha to
 * register 3, each defaulting to 1.0. Setting a property reaches the shader through its
 * PixelShaderConstantCallback.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;


namespace WelroNex.WPF.Gfx.Animation
{
    public class ColorEffect : ShaderEffect
    {
        public ColorEffect()
        {
            PixelShader = _pixelShader;

            // Change callbacks fire only on a change, so this pushes the current values once.
            // Without it, the 1.0 defaults would not reach the shader until each property is set.
            UpdateShaderValue(InputProperty);
            UpdateShaderValue(AlphaProperty);
            UpdateShaderValue(RedColorProperty);
            UpdateShaderValue(GreenColorProperty);
            UpdateShaderValue(BlueColorProperty);
        }

        public Brush Input
        {
            get { return (Brush)GetValue(InputProperty); }
            set { SetValue(InputProperty, value); }
        }

        public double Alpha
        {
            get { return (double)GetValue(AlphaProperty); }
            set { SetValue(AlphaProperty, value); }
        }

        public double RedColor
        {
            get { return (double)GetValue(RedColorProperty); }
            set { SetValue(RedColorProperty, value); }
        }

        public double GreenColor
        {
            get { return (double)GetValue(GreenColorProperty); }
            set { SetValue(GreenColorProperty, value); }
        }

        public double BlueColor
        {
            get { return (double)GetValue(BlueColorProperty); }
            set { SetValue(BlueColorProperty, value); }
        }

        public static readonly DependencyProperty InputProperty = ShaderEffect.RegisterPixelShaderSamplerProperty("Input", typeof(ColorEffect), 0);
        /// <summary>
        /// Alpha is declared before the colours but maps to register 3, after the three colour
        /// registers.
        /// </summary>
        public static readonly DependencyProperty AlphaProperty = DependencyProperty.Register("Alpha", typeof(double), typeof(ColorEffect), new UIPropertyMetadata(1.0, PixelShaderConstantCallback(3)));
        public static readonly DependencyProperty RedColorProperty = DependencyProperty.Register("RedColor", typeof(double), typeof(ColorEffect), new UIPropertyMetadata(1.0, PixelShaderConstantCallback(0)));
        public static readonly DependencyProperty GreenColorProperty = DependencyProperty.Register("GreenColor", typeof(double), typeof(ColorEffect), new UIPropertyMetadata(1.0, PixelShaderConstantCallback(1)));
        public static readonly DependencyProperty BlueColorProperty = DependencyProperty.Register("BlueColor", typeof(double), typeof(ColorEffect), new UIPropertyMetadata(1.0, PixelShaderConstantCallback(2)));

        /// <summary>
        /// Static, so every ColorEffect shares one shader loaded from this assembly's resources.
        /// </summary>
        private static PixelShader _pixelShader = new PixelShader() { UriSource = IoAnimationUtils.MakePackUri("ShaderEffects/ColorEffect.ps") };
    }
}
