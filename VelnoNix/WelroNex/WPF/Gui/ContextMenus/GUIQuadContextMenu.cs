/*
 * Interface exposing a QuadContextMenuHandler, plus a four-value ContextOrder enum numbered 0 to
 * 3.
 */
namespace WelroNex.WPF.Gui.ContextMenus {
    public interface IQuadContextMenu {
        QuadContextMenuHandler QuadContextMenuHandler { get; set;}
    }

    public enum ContextOrder : int { O1 = 0, O2 = 1, O3 = 2, O4 = 3 }
}
