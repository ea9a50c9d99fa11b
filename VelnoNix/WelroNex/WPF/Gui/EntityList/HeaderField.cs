namespace WelroNex.WPF.Gui.EntityList
{
  /// <summary>
  /// contains info about header field
  /// aka shows label separation in bigFieldBand title
  /// </summary>
  public class HeaderField
  {
    public double Width { get; set; }
    public double Left { get; set; }
    public bool IsShownWhenCollapsed { get; set; }
    public bool IsHidden { get; set; }

    /// <summary>
    /// Starts as a dash; the setter stores any value, null included.
    /// </summary>
    private string title = "-";
    public string Title
    {
      get { return title; }
      set
      {
        title = value;
      }
    }
  }

}
