/*
 * Wraps a pixel shader loaded from a pack URI as a WPF effect, passing the element's rendered
 * brush to sampler register 0 and two doubles to shader constant registers 0 and 1, with each
 * property change forwarded to the shader through its registered callback.
 */
using System.Windows.Media.Effects;
using System.Windows;
using System.Windows.Media;

namespace WelroNex.WPF.Gfx.Animation
{
    public class WaterEffect : ShaderEffect
    {
        public WaterEffect()
        {
            PixelShader = _pixelShader;

            // The constant callbacks fire only on change, so these calls push the current values
            // (1.0 for both doubles by default) to the shader at creation.
            UpdateShaderValue(InputProperty);
            UpdateShaderValue(WaveLengthProperty);
            UpdateShaderValue(RedColorProperty);
        }

        /// <summary>
        /// Sampler 0; when the effect is applied, the element's rendering fills it.
        /// </summary>
        public static readonly DependencyProperty InputProperty = ShaderEffect.RegisterPixelShaderSamplerProperty("Input", typeof(WaterEffect), 0);

        public Brush Input
        {
            get { return (Brush) GetValue(InputProperty); }
            set { SetValue(InputProperty, value); }
        }

        /// <summary>
        /// Each set writes the value to shader constant register 0.
        /// </summary>
        public static readonly DependencyProperty WaveLengthProperty = DependencyProperty.Register("WaveLength", typeof(double), typeof(WaterEffect), new UIPropertyMetadata(1.0, PixelShaderConstantCallback(0)));

        public double WaveLength
        {
            get { return (double) GetValue(WaveLengthProperty); }
            set { SetValue(WaveLengthProperty, value); }
        }

        /// <summary>
        /// Same as WaveLength, but bound to constant register 1.
        /// </summary>
        public static readonly DependencyProperty RedColorProperty = DependencyProperty.Register("RedColor", typeof(double), typeof(WaterEffect), new UIPropertyMetadata(1.0, PixelShaderConstantCallback(1)));

        public double RedColor
        {
            get { return (double)GetValue(RedColorProperty); }
            set { SetValue(RedColorProperty, value); }
        }

        // Create a shared instance of the PixelShader.
        static PixelShader _pixelShader = new PixelShader() { UriSource = IoAnimationUtils.MakePackUri("ShaderEffects/WaterEffect.ps") };
    }
}
