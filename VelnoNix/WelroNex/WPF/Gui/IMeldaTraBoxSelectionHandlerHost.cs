/*
 * Interface for objects that hold a settable MeldaTraBoxSelectionHandler instance.
 */
using System.Windows;
using System.Windows.Controls;
using WelroNex.Diagram;

namespace WelroNex.WPF.Gui {
    public interface IMeldaTraBoxSelectionHandlerHost {
        MeldaTraBoxSelectionHandler MeldaTraBoxSelectionHandler { get; set; }
    }
}
