/*
 * Delegate type for handlers that receive SaveConverterEventArgs, such as converter save events.
 */
namespace WelroNex.WPF.Gui.BindingEditorComponent {
    public delegate void SaveConverterEventHandler(object sender, SaveConverterEventArgs e);
}
