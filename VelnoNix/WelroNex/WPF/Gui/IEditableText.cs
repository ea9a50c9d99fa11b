/*
 * Interface for objects that expose a get-only EditableText instance.
 */
namespace WelroNex.WPF.Gui {
    public interface IEditableText {
        EditableText EditableText { get; }
    }
}
