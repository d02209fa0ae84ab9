//Check box parameter

using System.Windows.Forms;

namespace Config
{
  /// <summary>
  /// Owns a check box and the parameters handed to AddParams, which it lays out and relabels right
  /// after its own box.
  /// </summary>
  public class CBParameter : Parameter
  {
    internal CheckBox CB;
    internal Parameter[] Params = new Parameter[0];
    
    internal CBParameter(string name, CheckState state)
    : base(name)
    {
      CB = new CheckBox();
      CB.AutoSize = true;
      CB.CheckState = state;
      Program.f.Controls.Add(CB);
    }
    
    //These are laid out and relabelled by this one
    internal void AddParams(Parameter[] ps)
    {
      Params = ps;
      // Taking them out of Top keeps ValidateNameAll from placing them a second time at the left
      // edge.
      foreach (var p in ps)
        Top.Remove(p);
    }
    
    internal override void ValidatePos(int x, ref int y, ref int maxw)
    {
      CB.Left = x;
      CB.Top = y;
      y += CB.Height;
      // A 20 px margin is kept on the right, so a box at x 10 and 150 px wide makes maxw at least
      // 180.
      maxw = PABCSystem.PABCSystem.Max(maxw, x + CB.Width + 20);
      // Nested ones are indented by 20 px.
      foreach (var p in Params)
        p.ValidatePos(x + 20, ref y, ref maxw);
    }
    
    internal override void ValidateName()
    {
      CB.Text = Program.Translate(Name);
      foreach (var p in Params)
        p.ValidateName();
    }
  }
}
