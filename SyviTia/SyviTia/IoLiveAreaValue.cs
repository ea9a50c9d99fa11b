/*
 * Plain container for three settable double values: ValDn, ValUp and ValCpu.
 */
namespace SyviTia
{
    public class IoLiveAreaValue
    {

        public double ValDn { get; set; }
        public double ValUp { get; set; }
        public double ValCpu { get; set; }
    }
}
