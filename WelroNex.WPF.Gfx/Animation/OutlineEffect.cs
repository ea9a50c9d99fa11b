/*
 * Binds the pixel shader OutlineEffect.ps to WPF as an effect whose Input brush is sampler
 * register 0. Its RedColor, GreenColor, BlueColor and Alpha doubles go to constant registers 0, 1,
 * 2 and 3, all starting at 1.0. Each property's change callback copies its new value into the
 * shader register.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;


namespace WelroNex.WPF.Gfx.Animation
{
    public class OutlineEffect : ShaderEffect
    {
        public OutlineEffect()
        {
            PixelShader = _pixelShader;

            // Pushes each value once so the 1.0 defaults reach the shader, since change callbacks
            // do not run for values that were never set.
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

        public static readonly DependencyProperty InputProperty = ShaderEffect.RegisterPixelShaderSamplerProperty("Input", typeof(OutlineEffect), 0);
        /// <summary>
        /// Register numbers follow the shader's constants, not the order of declaration: Alpha is
        /// register 3.
        /// </summary>
        public static readonly DependencyProperty AlphaProperty = DependencyProperty.Register("Alpha", typeof(double), typeof(OutlineEffect), new UIPropertyMetadata(1.0, PixelShaderConstantCallback(3)));
        public static readonly DependencyProperty RedColorProperty = DependencyProperty.Register("RedColor", typeof(double), typeof(OutlineEffect), new UIPropertyMetadata(1.0, PixelShaderConstantCallback(0)));
        public static readonly DependencyProperty GreenColorProperty = DependencyProperty.Register("GreenColor", typeof(double), typeof(OutlineEffect), new UIPropertyMetadata(1.0, PixelShaderConstantCallback(1)));
        public static readonly DependencyProperty BlueColorProperty = DependencyProperty.Register("BlueColor", typeof(double), typeof(OutlineEffect), new UIPropertyMetadata(1.0, PixelShaderConstantCallback(2)));

        /// <summary>
        /// One static shader instance, loaded by pack URI from this assembly, serves all
        /// OutlineEffect objects.
        /// </summary>
        private static PixelShader _pixelShader = new PixelShader() { UriSource = IoAnimationUtils.MakePackUri("ShaderEffects/OutlineEffect.ps") };
    }
}
