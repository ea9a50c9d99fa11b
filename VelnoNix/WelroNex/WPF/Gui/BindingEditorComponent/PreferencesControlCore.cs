using System.IO;
using System.Windows;

namespace WelroNex.WPF.Gui.BindingEditorComponent
{
    /// <summary>
    /// The class handles editing of Binding Editor, via double click (provide a different control)
    /// </summary>
    public class PreferencesControlCore : IoControlGrid
    {
		/// <summary>
        /// The cancel event that occurs when the cancel button is clicked.  This saves user experience since the cancel button is probably on the frontmost layer, and
        /// when the user presses the cancel button, he or she expects the cancel to be applied.
        /// </summary>
        public virtual event RoutedEventHandler Canceled;

		/// <summary>
        /// The Save event that occurs when the Save button is clicked.  This saves user experience since the Save button is probably on the frontmost layer, and
        /// when the user presses the Save button, he or she expects the binding menu to do what is needed with the new data.
        /// </summary>
        public virtual event SaveConverterEventHandler Saved;
    }

    /// <summary>
    /// This is the event arguments for the special events when the Save button has been clicked on the property editing sheet
    /// </summary>
    public class SaveConverterEventArgs : RoutedEventArgs
    {

        /// <summary>
        /// The converter that was just saved by one of the components on the property editing sheet
        /// </summary>
        public MemoryStream memoryStream;

        /// <summary>
        /// Gets the saved converter that was saved by one of the components on the property editing sheet
        /// </summary>
        /// <param name="mem">the converter that was just saved</param>
        public SaveConverterEventArgs(MemoryStream mem)
        {
            // The stream is stored as given.
            memoryStream = mem;
        }
    }
}
