/*
 * Interface for a drag host holding a nullable drop-acceptance flag and nullable destination
 * bounds.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WelroNex.WPF.Gui {
    public interface IDragHost {
        Boolean? IsDragDestinationOk {get;set;}

        Rect? DragDestinationBounds {get;set;}
    }
}
