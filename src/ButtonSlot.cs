//One button of a BsParameter

using System.Windows.Forms;

namespace Config
{
  internal class ButtonSlot
  {
    internal Button B;
    internal string Name;
    
    internal ButtonSlot(string name, ActionWrapper action)
    {
      Name = name;
      B = new Button();
      // A null action leaves the button without one.
      if (action != null)
        B.Click += action.Invoke;
      Program.f.Controls.Add(B);
    }
    
    internal void ValidateName()
    {
      B.Text = Program.Translate(Name);
    }
  }
}
