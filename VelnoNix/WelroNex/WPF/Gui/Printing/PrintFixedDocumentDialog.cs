/*
 * Shows a glass-style dialog whose print control is built from markup by InitializeComponent. The
 * constructor exposes that control read-only as PrintFixedDocumentControl.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;

namespace WelroNex.WPF.Gui.Printing
{
  /// <summary>
  /// The dialog for displaying a FixedDocument.
  /// </summary>
  public partial class PrintFixedDocumentDialog : IoWPFGlassWnd
  {
    #region Assets
    private PrintFixedDocumentControl printFixedDocumentControl;
    #endregion

    #region Properties
    public PrintFixedDocumentControl PrintFixedDocumentControl
    {
      get { return printFixedDocumentControl; }
    }
    #endregion

    #region Constructor, Destructor
    public PrintFixedDocumentDialog()
    {
      InitializeComponent();
      // ctrl is only assigned inside InitializeComponent, so this must follow it.
      printFixedDocumentControl = ctrl;
    }
    #endregion
  }
}
