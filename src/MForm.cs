//Config Main Form

using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Config
{
  /// <summary>
  /// Settings window that installs or removes the .sac file association in HKEY_CLASSES_ROOT and
  /// the matching folder under Program Files.
  /// </summary>
  public class MForm : Form
  {
    
    /// <summary>
    /// Serves as the ProgID key name, the default value written to the .sac key, and the name of
    /// the install folder.
    /// </summary>
    internal const string RegName = "ScriptAutoClicker";
    internal static string ProgFilesName;
    
    /// <summary>
    /// Stored as "version" under the ProgID key, and Save asks for confirmation before overwriting
    /// a larger stored value.
    /// </summary>
    internal const int version = 1;
    
    //Initialize Locale dictionary
    internal static void InitLocale()
    {
      Program.Locale.Add(Tuple.Create("EN","AssociateDotSAC"), "Associate .SAC files");
      Program.Locale.Add(Tuple.Create("EN","AddIcon"), "Add icon to .SAC files");
      Program.Locale.Add(Tuple.Create("EN","AddCreateNew"), "Add \"Create>>new .SAC file\" button");
      Program.Locale.Add(Tuple.Create("EN","AddConfLaunch"), "Add \"Configured Launch\" button for .SAC files");
      Program.Locale.Add(Tuple.Create("EN","AddEdit"), "Add \"Edit\" botton for .SAC files");
      Program.Locale.Add(Tuple.Create("EN","Ok"), "OK");
      Program.Locale.Add(Tuple.Create("EN","Apply"), "Apply");
      Program.Locale.Add(Tuple.Create("EN","Exec"), "Execute");
      Program.Locale.Add(Tuple.Create("EN","ConfLaunch"), "Configured Launch");
      Program.Locale.Add(Tuple.Create("EN","Edit"), "Edit");
      Program.Locale.Add(Tuple.Create("EN","Text|reg used"), "Registry key \".sac\" used by \"{0}\"\nReplace it?");
      Program.Locale.Add(Tuple.Create("EN","Cap|reg used"), "Registry key \".sac\" is used");
      Program.Locale.Add(Tuple.Create("EN","Text|reg ver"), "current version is {0}, but Config.exe version is {1}\nDo you wand to downgrade current version?");
      Program.Locale.Add(Tuple.Create("EN","Cap|reg ver"), "version error");
      
      Program.Locale.Add(Tuple.Create("RU","AssociateDotSAC"), "Ассоциировать .SAC файлы");
      Program.Locale.Add(Tuple.Create("RU","AddIcon"), "Add icon to .SAC files");
      Program.Locale.Add(Tuple.Create("RU","AddCreateNew"), "Add \"Create>>new .SAC file\" button");
      Program.Locale.Add(Tuple.Create("RU","AddConfLaunch"), "Добавить кнопку \"Запуск с параметрами\" для .SAC файлов");
      Program.Locale.Add(Tuple.Create("RU","AddEdit"), "Добавить кнопку \"Редактировать\" для .SAC файлов");
      Program.Locale.Add(Tuple.Create("RU","Ok"), "ОК");
      Program.Locale.Add(Tuple.Create("RU","Apply"), "Применить");
      Program.Locale.Add(Tuple.Create("RU","Exec"), "Выполнить");
      Program.Locale.Add(Tuple.Create("RU","ConfLaunch"), "Configured Launch");
      Program.Locale.Add(Tuple.Create("RU","Edit"), "Edit");
      Program.Locale.Add(Tuple.Create("RU","Text|reg used"), "");
      Program.Locale.Add(Tuple.Create("RU","Cap|reg used"), "");
      Program.Locale.Add(Tuple.Create("RU","Text|reg ver"), "");
      Program.Locale.Add(Tuple.Create("RU","Cap|reg ver"), "");
    }
    
    /// <summary>
    /// Fills the locale table once, before the first MForm exists, so the texts are available when
    /// the constructor calls ValidateNameAll.
    /// </summary>
    static MForm()
    {
      InitLocale();
    }
    
    /// <summary>
    /// Works depth-first, emptying and removing each subfolder before deleting files and then the
    /// folder itself. Directory.Delete without the recursive flag needs an empty folder. A missing
    /// folder returns quietly.
    /// </summary>
    internal static void DeleteFolder(string dir)
    {
      if (!Directory.Exists(dir))
        return;
      foreach (var d in Directory.EnumerateDirectories(dir))
        DeleteFolder(d);
      foreach (var f in Directory.EnumerateFiles(dir))
        File.Delete(f);
      Directory.Delete(dir);
    }
    
    /// <summary>
    /// Applies the checkbox states to the registry and the install folder. Every call rebuilds the
    /// keys from scratch, so unchecked options have their keys removed.
    /// </summary>
    internal void Save()
    {
      var resave = true;
      // Checked and Indeterminate both install the association. Only Unchecked leads to removal.
      if ((Parameter.All["AssociateDotSAC"] as CBParameter).CB.CheckState != CheckState.Unchecked)
      {
        var a = Registry.ClassesRoot.OpenSubKey(".sac");
        if (a != null)
        {
          // Prompts while .sac belongs to another program. Abort leaves the registry untouched,
          // Retry reopens the key to read its owner again, and Ignore stops asking and takes the
          // key over.
          while (a != null && resave && (a.GetValue("") as string) != RegName)
          {
            var r = MessageBox.Show(
              string.Format(Program.Translate("Text|reg used"), a.GetValue("")),
              Program.Translate("Cap|reg used"),
              MessageBoxButtons.AbortRetryIgnore);
            if (r == DialogResult.Abort)
            {
              a.Close();
              return;
            }
            if (r == DialogResult.Ignore) break;
            a.Close();
            a = Registry.ClassesRoot.OpenSubKey(".sac");
          }
          if (a != null) a.Close();
          // Deletes the whole old tree so that subkeys left by the previous owner do not survive
          // the CreateSubKey below.
          if (Program.ExistsSubKey(Registry.ClassesRoot, ".sac")) Registry.ClassesRoot.DeleteSubKeyTree(".sac");
        }
        a = Registry.ClassesRoot.CreateSubKey(".sac");
        a.SetValue("", RegName);
        if ((Parameter.All["AddCreateNew"] as CBParameter).CB.Checked)
        {
          var o = Program.OpenOrCreate(a, "ShellNew");
          // An empty NullFile value makes the shell's "New" menu create an empty .sac file.
          o.SetValue("NullFile", "");
          o.Close();
        }
        else
          if (Program.ExistsSubKey(a, "ShellNew")) a.DeleteSubKeyTree("ShellNew");
        a.Close();
        // The folder must exist before the File.Copy calls below. It also allows the File.Delete
        // of a missing icon to succeed.
        Directory.CreateDirectory(Environment.GetEnvironmentVariable("ProgramFiles") + "\\" + RegName);
        a = Registry.ClassesRoot.OpenSubKey(RegName, true);
        if (a != null)
        {
          // Prompts only when the stored value is an int greater than version. Cancelling returns
          // after the .sac key has already been rewritten.
          if (a.GetValue("version") is int s && s > version)
            if (MessageBox.Show(string.Format(Program.Translate("Text|reg ver"), s, version), Program.Translate("Cap|reg ver"), MessageBoxButtons.OKCancel) == DialogResult.Cancel)
            {
              a.Close();
              return;
            }
        }
        else a = Registry.ClassesRoot.CreateSubKey(RegName);
        a.SetValue("version", version);
        var shell = Program.OpenOrCreate(a, "shell");
        // Makes "exec" the default verb, which is the one run on double-click.
        shell.SetValue("", "exec");
        // Copies from the current working directory and overwrites any previous copy.
        File.Copy("SAC.exe", Environment.GetEnvironmentVariable("ProgramFiles") + "\\" + RegName + "\\Executor.exe", true);
        var e = Program.OpenOrCreate(shell, "exec");
        e.SetValue("", Program.Translate("Exec"));
        var c = Program.OpenOrCreate(e, "command");
        // The shell replaces %1 with the clicked file's path. The quotes keep paths containing
        // spaces as one argument.
        c.SetValue("", string.Format("\"{0}\\Executor.exe\" \"%1\"", Environment.GetEnvironmentVariable("ProgramFiles") + "\\" + RegName));
        c.Close();
        e.Close();
        if ((Parameter.All["AddIcon"] as CBParameter).CB.Checked)
        {
          File.Copy("Icon.ico", Environment.GetEnvironmentVariable("ProgramFiles") + "\\" + RegName + "\\Icon.ico", true);
          var i = Program.OpenOrCreate(a, "DefaultIcon");
          i.SetValue("", string.Format("\"{0}\\Icon.ico\"", Environment.GetEnvironmentVariable("ProgramFiles") + "\\" + RegName));
          i.Close();
        }
        else
        {
          File.Delete(Environment.GetEnvironmentVariable("ProgramFiles") + "\\" + RegName + "\\Icon.ico");
          if (Program.ExistsSubKey(a, "DefaultIcon")) a.DeleteSubKey("DefaultIcon");
        }
        if ((Parameter.All["AddConfLaunch"] as CBParameter).CB.Checked)
        {
          var n = Program.OpenOrCreate(shell, "params_exec");
          n.SetValue("", Program.Translate("ConfLaunch"));
          var d = Program.OpenOrCreate(n, "command");
          // Same command as exec, with "!conf" passed as an extra second argument.
          d.SetValue("", string.Format("\"{0}\\Executor.exe\" \"%1\" \"!conf\"", Environment.GetEnvironmentVariable("ProgramFiles") + "\\" + RegName));
          d.Close();
          n.Close();
        }
        else
          if (Program.ExistsSubKey(shell, "params_exec")) shell.DeleteSubKeyTree("params_exec");
        if ((Parameter.All["AddEdit"] as CBParameter).CB.Checked)
        {
          // When this option is unchecked, only the verb is removed. Editor.exe is deleted only
          // when the whole association is removed.
          File.Copy("Editor.exe", Environment.GetEnvironmentVariable("ProgramFiles") + "\\" + RegName + "\\Editor.exe", true);
          var n = Program.OpenOrCreate(shell, "edit");
          n.SetValue("", Program.Translate("Edit"));
          var d = Program.OpenOrCreate(n, "command");
          d.SetValue("", string.Format("\"{0}\\Editor.exe\" \"%1\"", Environment.GetEnvironmentVariable("ProgramFiles") + "\\" + RegName));
          d.Close();
          n.Close();
        }
        else
          if (Program.ExistsSubKey(shell, "edit")) shell.DeleteSubKeyTree("edit");
        shell.Close();
        a.Close();
      }
      else
      {
        // Uninstall path. The ProgID is always deleted, but .sac is deleted only if it still
        // points to RegName, so another program's association is left alone.
        var a = Registry.ClassesRoot.OpenSubKey(RegName);
        if (a != null)
        {
          a.Close();
          Registry.ClassesRoot.DeleteSubKeyTree(RegName);
        }
        a = Registry.ClassesRoot.OpenSubKey(".sac");
        if (a != null)
        {
          var s = a.GetValue("") as string;
          a.Close();
          if (s == RegName) Registry.ClassesRoot.DeleteSubKeyTree(".sac");
        }
        DeleteFolder(Environment.GetEnvironmentVariable("ProgramFiles") + "\\" + RegName);
      }
    }
    
    internal MForm()
    {
      // Builds the form icon from a blank 1x1 bitmap.
      Icon = Icon.FromHandle(new Bitmap(1, 1).GetHicon());
      FormBorderStyle = FormBorderStyle.Fixed3D;
      // Must be set before the BsParameter constructor runs, because that constructor subscribes
      // to Program.f.Resize.
      Program.f = this;
      // Choosing a language switches Program.curr_locale and relabels every parameter in that
      // language.
      new LParameter("temp",
        sender =>
        {
          Program.curr_locale = sender.L.SelectedItem as string;
          Parameter.ValidateNameAll();
        },
        new[] { "EN", "RU" });
      // Starts as Indeterminate, which Save still treats as "install".
      var c = new CBParameter("AssociateDotSAC", CheckState.Indeterminate);
      // These names must match the keys Save looks up in Parameter.All, or the casts there fail.
      c.AddParams(new Parameter[] {
        new CBParameter("AddIcon", CheckState.Checked),
        new CBParameter("AddConfLaunch", CheckState.Checked),
        new CBParameter("AddCreateNew", CheckState.Unchecked),
        new CBParameter("AddEdit", CheckState.Unchecked) });
      new BsParameter(new[] {
        Tuple.Create("Ok", (Action)Save + PABCSystem.PABCSystem.Halt),
        Tuple.Create("Apply", new Action(Save)) });
      // Runs after every parameter exists, so all of them receive their texts for the current
      // locale.
      Parameter.ValidateNameAll();
    }
  }
}
