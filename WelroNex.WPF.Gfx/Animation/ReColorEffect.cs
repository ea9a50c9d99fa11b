/*
 * Exposes the ReColorEffect.ps pixel shader as a WPF ShaderEffect whose sampled Input brush is
 * sampler 0. RedColor, GreenColor and BlueColor feed constant registers 0 to 2 and Alpha feeds
 * register 3. Each is a double starting at 1.0 and is forwarded to the shader whenever it changes.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace WelroNex.WPF.Gfx.Animation
{
    using Gfx = System.Windows.Media;

    public class ReColorEffect : ShaderEffect
    {
        public ReColorEffect()
        {
            PixelShader = _pixelShader;

            // Defaults never trigger the change callbacks, so each register is filled explicitly
            // here when the effect is created.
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

        public static readonly DependencyProperty InputProperty = ShaderEffect.RegisterPixelShaderSamplerProperty("Input", typeof(ReColorEffect), 0);
        /// <summary>
        /// The second argument to UIPropertyMetadata is the default, 1.0. The index given to
        /// PixelShaderConstantCallback must match the constant in the shader.
        /// </summary>
        public static readonly DependencyProperty AlphaProperty = DependencyProperty.Register("Alpha", typeof(double), typeof(ReColorEffect), new UIPropertyMetadata(1.0, PixelShaderConstantCallback(3)));
        public static readonly DependencyProperty RedColorProperty = DependencyProperty.Register("RedColor", typeof(double), typeof(ReColorEffect), new UIPropertyMetadata(1.0, PixelShaderConstantCallback(0)));
        public static readonly DependencyProperty GreenColorProperty = DependencyProperty.Register("GreenColor", typeof(double), typeof(ReColorEffect), new UIPropertyMetadata(1.0, PixelShaderConstantCallback(1)));
        public static readonly DependencyProperty BlueColorProperty = DependencyProperty.Register("BlueColor", typeof(double), typeof(ReColorEffect), new UIPropertyMetadata(1.0, PixelShaderConstantCallback(2)));

        /// <summary>
        /// Readonly and static, so it is created once when the class is first used and shared by
        /// every instance.
        /// </summary>
        private static readonly PixelShader _pixelShader = new PixelShader() { UriSource = IoAnimationUtils.MakePackUri("ShaderEffects/ReColorEffect.ps") };
    }
}
