//Base of the form's parameters

using System.Collections.Generic;
using System.Drawing;

namespace Config
{
  public abstract class Parameter
  {
    internal static Dictionary<string, Parameter> All = new Dictionary<string, Parameter>();
    
    //Laid out by ValidateNameAll in creation order; nested ones leave it for their owner
    internal static List<Parameter> Top = new List<Parameter>();
    
    internal string Name;
    
    internal Parameter(string name)
    {
      Name = name;
      All[name] = this;
      Top.Add(this);
    }
    
    /// <summary>
    /// Places the control at x, y, moves y below it and widens maxw to fit it.
    /// </summary>
    internal abstract void ValidatePos(int x, ref int y, ref int maxw);
    
    internal abstract void ValidateName();
    
    /// <summary>
    /// Relabels in the current locale, lays out top to bottom and fits the form, whose Resize
    /// pins the buttons.
    /// </summary>
    internal static void ValidateNameAll()
    {
      int y = 10, maxw = 0;
      foreach (var p in Top)
      {
        p.ValidateName();
        p.ValidatePos(10, ref y, ref maxw);
      }
      Program.f.Size = new Size(maxw, y + 50);
    }
  }
}
