/*
 * Interface with get-only Text and a set-only FoundHighlight string.
 */
namespace WelroNex.WPF.Gui {
    public interface IStringHighlightable {
        string FoundHighlight { set; }

        string Text { get; }
    }
}
