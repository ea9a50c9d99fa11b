/*
 * Separator kinds stored as signed bytes: Continue, Start, End and Full, numbered 0 to 3.
 */
namespace WelroNex.WPF.Gui {
    public enum SeparatorType : sbyte {
        Continue = 0,

        Start = 1,

        End = 2,

        Full = 3
    }
}
