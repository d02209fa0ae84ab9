//Drop-down list parameter

using System.Windows.Forms;

namespace Config
{
  public class LParameter : Parameter
  {
    internal ComboBox L;
    
    internal LParameter(string name, LocaleChangeHandler handler, string[] items)
    : base(name)
    {
      L = new ComboBox();
      L.DropDownStyle = ComboBoxStyle.DropDownList;
      L.Items.AddRange(items);
      // Selected before the handler is hooked, so the start raises nothing.
      L.SelectedIndex = 0;
      L.SelectedIndexChanged += (a, b) => handler(this);
      Program.f.Controls.Add(L);
    }
    
    internal override void ValidatePos(int x, ref int y, ref int maxw)
    {
      L.Left = x;
      L.Top = y;
      y += L.Height + 5;
      maxw = PABCSystem.PABCSystem.Max(maxw, x + L.Width + 20);
    }
    
    //The name is no text, so there is no label
    internal override void ValidateName()
    {
    }
  }
}
