/*
 * Contract for a disposable group panel: caption text and its offset, a group ID, a StackPanel
 * container for its contents, visibility, expansion state and a forced-visibility flag.
 */
using System;
using System.Windows.Controls;
using System.Windows;

namespace WelroNex.WPF.Gui {
    public interface IIoWPFGroupPanel : IDisposable {
        string Text { get; set; }

        string GroupID { get; set; }

        StackPanel Container { get; }

        Visibility Visibility { get; set; }

        DependencyObject Parent { get; }

        bool Expanded { get; set; }

        bool IsForceVisibility { get; set;  }

        double TextOffset { get; set; }
    }
}
