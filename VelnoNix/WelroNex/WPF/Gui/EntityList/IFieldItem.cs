/*
 * Interface for an item that exposes a settable, untyped Value.
 */
using System.Runtime.CompilerServices;

namespace WelroNex.WPF.Gui.EntityList {
    public interface IFieldItem {
        object Value { get; set; }
    }
}
