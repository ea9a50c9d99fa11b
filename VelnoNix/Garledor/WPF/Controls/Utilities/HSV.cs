using System;

namespace Garledor.WPF.Controls.Utilities
{
    /// <summary>
    /// Defines a structure capable of storing values using the HSV (Hue, Saturation, Value) color model.
    /// </summary>
    public struct HSV
    {
        /// <summary>
        /// A default instance has all three fields at 0, which is inside every allowed range.
        /// </summary>
        private double h, s, v;

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="HSV"/> struct.
        /// </summary>
        /// <param name="hue">The hue (that is, the H property), ranging from 0 to 360.</param>
        /// <param name="saturation">The saturation (that is, the S property), ranging from 0 to 1.</param>
        /// <param name="value">The value (that is, the V property), ranging from 0 to 1.</param>
        public HSV(double hue, double saturation, double value)
        {
            // A struct constructor must assign every field before it may call the property
            // setters.
            h = 0;
            s = 0;
            v = 0;

            // The setters validate, so the constructor throws ArgumentOutOfRangeException for any
            // component outside its range.
            H = hue;
            S = saturation;
            V = value;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the hue. The value needs to be in the range [0, 360]. If not an <see cref="ArgumentOutOfRangeException"/> is thrown.
        /// </summary>
        public double H
        {
            get { return h; }
            set
            {
                // Both bounds are inclusive, so 0 and 360 are accepted; NaN fails both comparisons
                // and throws.
                if (value >= 0 && value <= 360)
                {
                    h = value;
                    return;
                }

                throw new ArgumentOutOfRangeException("H is not in the span [0, 360].");
            }
        }

        /// <summary>
        /// Gets or sets the saturation. The value needs to be in the range [0, 1]. If not an <see cref="ArgumentOutOfRangeException"/> is thrown.
        /// </summary>
        public double S
        {
            get { return s; }
            set
            {
                // Inclusive range [0, 1]; NaN throws.
                if (value >= 0 && value <= 1)
                {
                    s = value;
                    return;
                }

                throw new ArgumentOutOfRangeException("S is not in the span [0, 1].");
            }
        }

        /// <summary>
        /// Gets or sets the value. The value needs to be in the range [0, 1]. If not an <see cref="ArgumentOutOfRangeException"/> is thrown.
        /// </summary>
        public double V
        {
            get { return v; }
            set
            {
                // Inclusive range [0, 1]; NaN throws.
                if (value >= 0 && value <= 1)
                {
                    v = value;
                    return;
                }

                throw new ArgumentOutOfRangeException("V is not in the span [0, 1].");
            }
        }

        #endregion
    }
}
