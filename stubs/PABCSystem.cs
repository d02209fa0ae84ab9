//Stand-in for PascalABC.NET's runtime library, which no registry here serves: only the members
//that Config calls.

using System;

namespace PABCSystem
{
  public static class PABCSystem
  {
    public static int Max(int a, int b)
    {
      return a > b ? a : b;
    }
    
    //Ends the process
    public static void Halt()
    {
      Environment.Exit(0);
    }
  }
}
