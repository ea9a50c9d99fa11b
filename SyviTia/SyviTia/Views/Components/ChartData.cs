/*
 * Holds two 32-bit integers and one 64-bit integer, set together by the constructor and each
 * writable afterwards.
 */
using System;

namespace SyviTia.Views.Components
{
    public class ChartData
    {
        public ChartData(Int32 dn, Int32 up, Int64 ts)
        {
            Dn = dn;
            Up = up;
            Ts = ts;
        }

        public Int32 Dn
        {
            get;
            set;
        }

        public Int32 Up
        {
            get;
            set;
        }

        public Int64 Ts
        {
            get;
            set;
        }
    }
}
