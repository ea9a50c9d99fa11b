/*
 * Eases a value toward a target, one step per call: each call moves a fixed fraction of the
 * remaining gap and snaps to the target once within a small distance, so repeated calls give
 * motion that slows on arrival. The methods differ only in type, divisor and snap distance.
 */
using System.Windows;
using System.Windows.Controls;

namespace SyviTia
{
    public class Animation
    {
        /// <summary>
        /// Divides by 12 and snaps within 0.5: from 0 toward 24 it returns 2, then 3.83. A NaN
        /// curVal fails every comparison and returns setVal.
        /// </summary>
        public static double smoothMove1(double curVal, double setVal)
        {
            if (curVal < setVal + 0.5 && curVal > setVal - 0.5)
                return setVal;
            else if (curVal > setVal)
                return curVal + (((setVal) - curVal) / 12);
            else if (curVal < setVal)
                return curVal - ((curVal - (setVal)) / 12);
            else
                return setVal;
        }

        public static double smoothMove(double curVal, double setVal, double div)
        {
            if (curVal < setVal + 0.5 && curVal > setVal - 0.5)
                return setVal;
            else if (curVal > setVal)
                return curVal + (((setVal) - curVal) / div);
            else if (curVal < setVal)
                return curVal - ((curVal - (setVal)) / div);
            else
                return setVal;
        }

        public static float smoothMoveF(float curVal, float setVal)
        {
            if (curVal < setVal + 0.5 && curVal > setVal - 0.5)
                return setVal;
            else if (curVal > setVal)
                return curVal + (((setVal) - curVal) / 5);
            else if (curVal < setVal)
                return curVal - ((curVal - (setVal)) / 5);
            else
                return setVal;
        }

        /// <summary>
        /// Snaps within 1 rather than 0.5, and moves a sixth of the gap.
        /// </summary>
        public static float smoothMoveMin(float curVal, float setVal)
        {
            if (curVal < setVal + 1 && curVal > setVal - 1)
                return setVal;
            else if (curVal > setVal)
                return curVal + (((setVal) - curVal) / 6);
            else if (curVal < setVal)
                return curVal - ((curVal - (setVal)) / 6);
            else
                return setVal;
        }
    }
}
