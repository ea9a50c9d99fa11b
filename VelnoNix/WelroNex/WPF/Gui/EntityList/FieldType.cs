/*
 * A plain data holder for a named, typed field with a width and left position; Name starts as "-".
 */
namespace WelroNex.WPF.Gui.EntityList
{
  public class FieldType
  {
    public FieldType()
    {
      Name = "-";
    }

    public double Width { get; set; }
    public double Left { get; set; }
    public string Name { get; set; }
    public string Type { get; set; }
  }
}
