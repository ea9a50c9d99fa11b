/*
 * Interface for items whose selected state is set through SetSelection.
 */
using System;

namespace WelroNex.WPF.Gui.Interfaces {
    public interface IBoxSelectable {
        void SetSelection(Boolean selected);
    }
}
