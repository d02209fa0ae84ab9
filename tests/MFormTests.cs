//Drives one MForm, built as Main builds it, through its controls and Save, against a registry and
//a Program Files folder in a fresh temporary folder.

using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace Config
{
  /// <summary>
  /// Every test in MFormTests shares this one form, registry and folder through IClassFixture, so a
  /// test that changes the locale or .sac restores it in a finally block.
  /// </summary>
  public class FormFixture
  {
    internal MForm F;
    internal string Folder;
    
    public FormFixture()
    {
      // A random name keeps each run's registry and install folder apart from earlier runs.
      var t = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
      // Before the first registry call, so that /etc/mono/registry is never touched.
      Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", t + "/reg");
      // Save installs under this variable, so Folder below points to the same place, and the exec
      // test reads the variable back to build the expected command.
      Environment.SetEnvironmentVariable("ProgramFiles", t + "/pf");
      // Save copies SAC.exe, Editor.exe and Icon.ico from the current folder.
      Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
      Folder = t + "/pf/" + MForm.RegName;
      F = new MForm();
      F.Show();
    }
  }
  
  public class MFormTests : IClassFixture<FormFixture>
  {
    readonly FormFixture x;
    
    public MFormTests(FormFixture x)
    {
      this.x = x;
    }
    
    /// <summary>
    /// A missing name throws KeyNotFoundException; a parameter that is not a CBParameter gives null
    /// from as, and then a NullReferenceException.
    /// </summary>
    static CheckBox Box(string name)
    {
      return (Parameter.All[name] as CBParameter).CB;
    }
    
    static Button[] Buttons()
    {
      // The button row is registered under the empty name, with OK at index 0 and Apply at index
      // 1.
      return (Parameter.All[""] as BsParameter).Bs.Select(a => a.B).ToArray();
    }
    
    /// <summary>
    /// Gives null when the key does not exist; the empty name reads the key's default value.
    /// </summary>
    static object Value(string key, string name = "")
    {
      using (var k = Registry.ClassesRoot.OpenSubKey(key))
        return k?.GetValue(name);
    }
    
    /// <summary>
    /// Sets the association box and the four option boxes together, then clicks Apply rather than
    /// OK, so the form stays open.
    /// </summary>
    void Save(CheckState state, bool options)
    {
      Box("AssociateDotSAC").CheckState = state;
      foreach (var n in new[] { "AddIcon", "AddConfLaunch", "AddCreateNew", "AddEdit" })
        Box(n).Checked = options;
      Buttons()[1].PerformClick();
    }
    
    [Fact]
    public void WindowShowsTheBoxesAndPinsTheButtons()
    {
      Assert.Equal(new[] { "Associate .SAC files", "Add icon to .SAC files",
        "Add \"Configured Launch\" button for .SAC files", "Add \"Create>>new .SAC file\" button",
        "Add \"Edit\" botton for .SAC files" },
        new[] { "AssociateDotSAC", "AddIcon", "AddConfLaunch", "AddCreateNew", "AddEdit" }.Select(n => Box(n).Text));
      // Nested boxes sit 20 px to the right of the association box.
      Assert.True(Box("AddIcon").Left > Box("AssociateDotSAC").Left);
      var b = Buttons();
      Assert.Equal(new[] { "OK", "Apply" }, b.Select(a => a.Text));
      // The buttons must sit below the last box, with OK to the left of Apply and both inside the
      // client area.
      Assert.True(b[0].Top >= Box("AddEdit").Bottom);
      Assert.True(b[0].Right < b[1].Left);
      Assert.True(b[1].Right <= x.F.ClientSize.Width && b[1].Bottom <= x.F.ClientSize.Height);
    }
    
    [Fact]
    public void RussianRelabelsAndRefitsAndEnglishRestores()
    {
      var l = (Parameter.All["temp"] as LParameter).L;
      // Recorded so that switching back to EN can be checked to restore the same width.
      var w = x.F.Width;
      l.SelectedItem = "RU";
      try
      {
        Assert.Equal("Ассоциировать .SAC файлы", Box("AssociateDotSAC").Text);
        Assert.Equal("Применить", Buttons()[1].Text);
        // The RU dialog texts are empty, so the dialogs show the EN ones.
        Assert.Equal("Registry key \".sac\" is used", Program.Translate("Cap|reg used"));
        // The longer RU labels widen the form, and the buttons must still fit inside it.
        Assert.True(x.F.Width > w);
        Assert.True(Buttons()[1].Right <= x.F.ClientSize.Width);
      }
      finally
      {
        // Restored even when an assert fails, so later tests still see the EN texts.
        l.SelectedItem = "EN";
      }
      Assert.Equal("Apply", Buttons()[1].Text);
      Assert.Equal(w, x.F.Width);
    }
    
    [Fact]
    public void ApplyInstallsEachOptionAndRemovesItWhenOff()
    {
      var exe = string.Format("\"{0}\\Executor.exe\" \"%1\"", Environment.GetEnvironmentVariable("ProgramFiles") + "\\" + MForm.RegName);
      Save(CheckState.Checked, true);
      Assert.Equal(MForm.RegName, Value(".sac"));
      Assert.Equal("", Value(@".sac\ShellNew", "NullFile"));
      Assert.Equal(1, Value(MForm.RegName, "version"));
      Assert.Equal("exec", Value(MForm.RegName + @"\shell"));
      Assert.Equal("Execute", Value(MForm.RegName + @"\shell\exec"));
      Assert.Equal(exe, Value(MForm.RegName + @"\shell\exec\command"));
      // The configured launch adds a "!conf" argument, and edit swaps Executor for Editor in the
      // same command.
      Assert.Equal(exe.Replace("\"%1\"", "\"%1\" \"!conf\""), Value(MForm.RegName + @"\shell\params_exec\command"));
      Assert.Equal(exe.Replace("Executor", "Editor"), Value(MForm.RegName + @"\shell\edit\command"));
      Assert.NotNull(Value(MForm.RegName + @"\DefaultIcon"));
      foreach (var f in new[] { "Executor.exe", "Editor.exe", "Icon.ico" })
        Assert.True(File.Exists(x.Folder + "/" + f), f);
      
      // With the options off, their keys and the icon go away, but the exec command stays.
      Save(CheckState.Checked, false);
      foreach (var k in new[] { @".sac\ShellNew", MForm.RegName + @"\DefaultIcon", MForm.RegName + @"\shell\params_exec", MForm.RegName + @"\shell\edit" })
        Assert.Null(Registry.ClassesRoot.OpenSubKey(k));
      Assert.False(File.Exists(x.Folder + "/Icon.ico"));
      Assert.Equal(exe, Value(MForm.RegName + @"\shell\exec\command"));
    }
    
    [Fact]
    public void ApplyOffRemovesAllButAnotherProgramsSac()
    {
      // Whatever the Indeterminate save installs, a following Unchecked save must leave no key and
      // no folder.
      Save(CheckState.Indeterminate, true);
      Save(CheckState.Unchecked, true);
      Assert.Null(Registry.ClassesRoot.OpenSubKey(MForm.RegName));
      Assert.Null(Registry.ClassesRoot.OpenSubKey(".sac"));
      Assert.False(Directory.Exists(x.Folder));
      
      // A .sac key that names another program must survive an Unchecked save; the finally block
      // deletes it for later tests.
      using (var k = Registry.ClassesRoot.CreateSubKey(".sac"))
        k.SetValue("", "Other");
      try
      {
        Save(CheckState.Unchecked, true);
        Assert.Equal("Other", Value(".sac"));
      }
      finally
      {
        Registry.ClassesRoot.DeleteSubKeyTree(".sac");
      }
    }
    
    // A dialog here would block the test.
    [Fact]
    public void VersionNotAnIntOrNotHigherIsOverwrittenWithoutAsking()
    {
      // A string holding a larger number and an int no higher than 1 must both end as the int 1.
      foreach (var v in new object[] { "9", 0 })
      {
        using (var k = Registry.ClassesRoot.CreateSubKey(MForm.RegName))
          k.SetValue("version", v);
        Save(CheckState.Checked, true);
        Assert.Equal(1, Value(MForm.RegName, "version"));
      }
    }
  }
}
