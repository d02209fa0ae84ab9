//Config entry point and shared helpers

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Config
{
  internal static class Program
  {
    internal static Form f;
    
    //(locale, key) -> text, filled by MForm.InitLocale
    internal static Dictionary<Tuple<string, string>, string> Locale = new Dictionary<Tuple<string, string>, string>();
    internal static string curr_locale = "EN";
    
    /// <summary>
    /// A missing or empty text falls back to EN, and a key missing there too to the key itself.
    /// </summary>
    internal static string Translate(string key)
    {
      string s;
      if (!Locale.TryGetValue(Tuple.Create(curr_locale, key), out s) || s == "")
        if (!Locale.TryGetValue(Tuple.Create("EN", key), out s))
          s = key;
      return s;
    }
    
    internal static bool ExistsSubKey(RegistryKey k, string name)
    {
      var s = k.OpenSubKey(name);
      if (s == null)
        return false;
      s.Close();
      return true;
    }
    
    //Opened writable, created when missing
    internal static RegistryKey OpenOrCreate(RegistryKey k, string name)
    {
      return k.CreateSubKey(name);
    }
    
    [STAThread]
    static void Main()
    {
      Application.Run(new MForm());
    }
  }
}
