//Specialized Parameters classes
//
using System;
using System.Linq;

namespace Config
{
  public class BsParameter : Parameter
  {
    internal ButtonSlot[] Bs;
    
    internal override void ValidatePos(int x, ref int y, ref int maxw)
    {
      y += Bs.Select(a => a.B.Height).Max();
      // Width needed is the sum of button widths plus a 5-pixel gap between neighbours and a
      // 20-pixel margin, so two 75-wide buttons need 75+75+5+20 = 175.
      maxw = PABCSystem.PABCSystem.Max(maxw, Bs.Select(a => a.B.Width).Sum() + (Bs.Length - 1) * 5 + 20);
    }
    
    internal override void ValidateName()
    {
      foreach (var a in Bs)
        a.ValidateName();
    }

    internal BsParameter(params Tuple<string, Action>[] buttons)
    : base("")
    {
      Bs = new ButtonSlot[buttons.Length];
      for (var i = 0; i < buttons.Length; i++)
        Bs[i] = new ButtonSlot(buttons[i].Item1, buttons[i].Item2 != null ? new ActionWrapper(buttons[i].Item2) : null);
      // On each resize the buttons are placed from last to first, anchored 20 pixels from the
      // right and 40 from the bottom, with each button ending 5 pixels left of the next one.
      Program.f.Resize += (a, b) =>
      {
        var x = Program.f.Width - 20;
        var y = Program.f.Height - 40;
        for (var i = Bs.Length - 1; i >= 0; i--)
        {
          Bs[i].B.Left = x - Bs[i].B.Width;
          Bs[i].B.Top = y - Bs[i].B.Height;
          x -= Bs[i].B.Width + 5;
        }
      };
    }
  }
}
