//Holds an Action as an event handler

using System;

namespace Config
{
  internal class ActionWrapper
  {
    internal Action A;
    
    internal ActionWrapper(Action a)
    {
      A = a;
    }
    
    internal void Invoke(object sender, EventArgs e)
    {
      A();
    }
  }
}
