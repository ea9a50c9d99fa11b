/*
 * Lists which transform is active: none, translating, rotating or scaling.
 */
using System.Windows;

namespace Garledor.WPF.Controls.Utilities
{
    internal enum TransformMode
    {
        None,
        Translating,
        Rotating,
        Scaling
    }
}
