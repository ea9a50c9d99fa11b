/*
 * Builds pack URIs to resources in this assembly, which the effect classes use to load their
 * shaders. It also starts double animations on animatable objects.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Gfx = System.Windows.Media;

namespace WelroNex.WPF.Gfx.Animation
{
    public static class IoAnimationUtils
    {
        private static string assemblyShortName;

        public static Uri MakePackUri(string relativeFile)
        {
            string uriString = "pack://application:,,,/" + AssemblyShortName + ";component/" + relativeFile;
            return new Uri(uriString);
        }

        private static string AssemblyShortName
        {
            get
            {
                if (assemblyShortName == null)
                {
                    // Assembly.ToString gives the full assembly name, whose first comma-separated
                    // part is the simple name. The result is cached after the first call.
                    assemblyShortName = typeof(IoAnimationUtils).Assembly.ToString().Split(',')[0];
                }

                return assemblyShortName;
            }
        }

        public static DoubleAnimation CreateDoubleAnimation(IAnimatable subject, DependencyProperty dp, double from, double to, double seconds, bool autoReverse)
        {
            DoubleAnimation animation = null;

            // With auto-reverse the animation also repeats forever, swinging between from and to
            // until another animation replaces it. Otherwise it runs once.
            if (autoReverse)
                animation = new DoubleAnimation(from, to, new Duration(TimeSpan.FromSeconds(seconds))) { AutoReverse = true, RepeatBehavior = RepeatBehavior.Forever };
            else
                animation = new DoubleAnimation(from, to, new Duration(TimeSpan.FromSeconds(seconds))) { AutoReverse = false };

            // The animation starts here, and the returned object is the one already running.
            subject.BeginAnimation(dp, animation);

            return animation;
        }
    }
}
