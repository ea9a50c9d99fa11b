/*
 * Wraps the SelectionEffect.ps pixel shader as a WPF effect with a sampled Input brush and one
 * ColorOverlay colour in constant register 0, which defaults to transparent black.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;


namespace WelroNex.WPF.Gfx.Animation
{
    public class SelectionEffect : ShaderEffect
    {
        public SelectionEffect()
        {
            PixelShader = _pixelShader;
            // Only Input is pushed here. The overlay reaches register 0 through its change
            // callback once ColorOverlay is set.
            UpdateShaderValue(InputProperty);
        }

        public Brush Input
        {
            get { return (Brush)GetValue(InputProperty); }
            set { SetValue(InputProperty, value); }
        }

        public Color ColorOverlay
        {
            get { return (Color)GetValue(ColorOverlayProperty); }
            set { SetValue(ColorOverlayProperty, value); }
        }

        public static readonly DependencyProperty InputProperty = ShaderEffect.RegisterPixelShaderSamplerProperty("Input", typeof(SelectionEffect), 0);
        public static readonly DependencyProperty ColorOverlayProperty = DependencyProperty.Register("ColorOverlay", typeof(Color), typeof(SelectionEffect), new UIPropertyMetadata(Color.FromArgb(0, 0, 0, 0), PixelShaderConstantCallback(0)));

        /// <summary>
        /// A static shader shared by all instances and loaded from this assembly.
        /// </summary>
        private static PixelShader _pixelShader = new PixelShader() { UriSource = IoAnimationUtils.MakePackUri("ShaderEffects/SelectionEffect.ps") };
    }
}
