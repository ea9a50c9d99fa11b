/*
 * Walks up the Parent chain from a control to the nearest ancestor whose type matches exactly. It
 * returns null when the walk fails or runs too long.
 */
using System;
using System.Windows.Controls;

namespace WelroNex.WPF.Gui
{
    public class VelnoNixUtils
    {
        public static Control FindParentControl(Control parent, Type type)
        {
            try
            {
                int i = 0;
                Control p = parent;
                // The search starts at parent's own Parent. A null Parent, or a parent that is not
                // a Control, throws and is caught, giving null. Any count past 90 also gives null,
                // including a match found that late.
                while (i < 100)
                {
                    i++;
                    if (p.Parent.GetType() == type)
                        break;
                    p = (Control)p.Parent;
                }
                if (i > 90)
                {
                    Console.WriteLine("PERFORMANCE WARING - 'FIND PARENT CONTROL'");
                    return null;
                }
                return (Control)p.Parent;
            }
            catch
            {
                Console.WriteLine("FAILED - 'FIND PARENT CONTROL'");
                return null;
            }
        }
    }
}
