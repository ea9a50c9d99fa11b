/*
 * Supplies a WinForms designer for a parent control whose designer verbs are three look-and-feel
 * commands: Dark, Light and Gray. The verb collection is built on the first read of Verbs and
 * cached in the actions field, so every later read returns the same instance.
 */
using System.ComponentModel.Design;
using System.Windows.Forms.Design;

namespace WelroNex.WPF.Gui
{
  public class IoControlDesigner : ParentControlDesigner
  {
    DesignerVerbCollection actions;

    public override DesignerVerbCollection Verbs
    {
      get
      {
        if (actions == null)
        {
          actions = new DesignerVerbCollection();

          actions.Add(new DesignerVerb("Look and Feel - Dark", ChangeDark));
          actions.Add(new DesignerVerb("Look and Feel - Light", ChangeLight));
          actions.Add(new DesignerVerb("Look and Feel - Gray", ChangeGray));
        }

        return actions;
      }
    }

    private void ChangeDark(object sender, System.EventArgs e)
    {
    }

    private void ChangeLight(object sender, System.EventArgs e)
    {
    }

    private void ChangeGray(object sender, System.EventArgs e)
    {
    }
  }
}
