/*
 * Interface for elements whose expanded state can be read and set.
 */
namespace WelroNex.WPF.Gui {
    public interface IExpandable {
        bool Expanded { get; set; }
    }
}
