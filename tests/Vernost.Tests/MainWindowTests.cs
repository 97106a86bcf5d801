/*
 * Tests of the main window's settings file and start-up. A prepared INI must reach the controls
 * and, after one value is edited, be written back with every other key unchanged. A missing INI is
 * created with the defaults checked here, and FuncINI.Create_INI stores the far corner of the
 * field. Running Program's class constructor from another current directory must not leave
 * Octokit.dll there.
 */
using System;
using System.Linq;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Xunit;

namespace Vernost.Tests
{
    public class MainWindowTests
    {
        [Fact]
        public void PreparedIniIsShownAndWrittenBackOnClose()
        {
            // Every key differs from its default except Visual_enable, which stays 0, so
            // CheckShowGameField is expected unchecked.
            var Keys = Ini.Defaults();
            Keys["Left"] = "30"; Keys["Top"] = "640"; Keys["StartX"] = "100"; Keys["StartY"] = "110"; Keys["EndX"] = "420"; Keys["EndY"] = "400";
            Keys["CountGame"] = "3"; Keys["Combo"] = "4"; Keys["Fon_mode"] = "1"; Keys["Visual_percent"] = "70";
            Keys["Visual_coordX"] = "500"; Keys["Visual_coordY"] = "600"; Keys["Visual_opacity"] = "80"; Keys["PKoff"] = "1"; Keys["TopMost"] = "1";
            MainWindow Window = Ini.ShowMainWindow(Keys);
            // Load проверяет версию; без сети это сообщение об ошибке.
            Assert.True(Ui.MessageShown("Не удалось проверить версию программы"));
            Ui.Run(() =>
            {
                Assert.Equal(new Point(30, 640), Window.Location);
                Assert.Equal(3, Ui.Find<NumericUpDown>(Window, "NumericCountGame").Value);
                Assert.Equal(4, Ui.Find<ComboBox>(Window, "ComboCriteria").SelectedIndex);
                Assert.True(Ui.Find<CheckBox>(Window, "CheckFonMode").Checked);
                Assert.False(Ui.Find<CheckBox>(Window, "CheckShowGameField").Checked);
                Assert.Equal(70, Ui.Find<NumericUpDown>(Window, "NumericPercent").Value);
                Assert.Equal(500, Ui.Find<NumericUpDown>(Window, "NumericCoordX").Value);
                Assert.Equal(600, Ui.Find<NumericUpDown>(Window, "NumericCoordY").Value);
                Assert.Equal(80, Ui.Find<NumericUpDown>(Window, "NumericOpacity").Value);
                Assert.True(Ui.Find<CheckBox>(Window, "CheckPKoff").Checked);
                Assert.True(Ui.Find<CheckBox>(Window, "CheckBoxTopMost").Checked);
                Assert.True(Window.TopMost);
                // Field is built from the far corner: 420 − 100 gives width 320 and 400 − 110
                // gives height 290.
                Assert.Equal(Rectangle.FromLTRB(100, 110, 420, 400), Ui.Field(Window, "Field"));
                // The one edited value; Keys is updated to match before the saved file is
                // compared.
                Ui.Find<NumericUpDown>(Window, "NumericCountGame").Value = 7;
            });
            Ini.Close(Window);
            Keys["CountGame"] = "7";
            var Saved = Ini.Read();
            foreach (var Key in Keys)
                Assert.Equal(Key.Key + "=" + Key.Value, Key.Key + "=" + Saved[Key.Key]);
        }

        [Fact]
        public void MissingIniIsCreatedWithDefaults()
        {
            MainWindow Window = Ini.ShowMainWindow(null);
            Assert.True(File.Exists(Ini.Path));
            var Created = Ini.Read();
            // Note that Top is 0 in a created file, while Ini.Defaults uses 600.
            Assert.Equal(new[] { "0", "0", "0", "0", "300", "300", "1", "0", "0", "0", "100", "0", "0", "100", "0", "0" },
                new[] { "Left", "Top", "StartX", "StartY", "EndX", "EndY", "CountGame", "Combo", "Fon_mode", "Visual_enable",
                        "Visual_percent", "Visual_coordX", "Visual_coordY", "Visual_opacity", "PKoff", "TopMost" }.Select(k => Created[k]));
            Ui.Run(() =>
            {
                Assert.Equal(new Rectangle(0, 0, 300, 300), Ui.Field(Window, "Field"));
                Assert.Equal(100, Ui.Find<NumericUpDown>(Window, "NumericPercent").Value);
                Assert.Equal(0, Ui.Find<ComboBox>(Window, "ComboCriteria").SelectedIndex);
            });
            Ini.Close(Window);
            // Новый файл хранит дальний угол поля, как и сохранённый.
            FuncINI.Create_INI(Ini.Path, 0, 0, new Rectangle(100, 120, 300, 240), 1, 0, 0, 100, 0, 0, 100, false, false);
            var New = Ini.Read();
            Assert.Equal(new[] { "400", "360" }, new[] { New["EndX"], New["EndY"] });
        }

        /// <summary>Запуск из другой папки не пишет библиотеки туда: они ищутся рядом с программой.</summary>
        [Fact]
        public void LibrariesAreLookedForBesideTheProgram()
        {
            string Current = Environment.CurrentDirectory;
            // A fresh empty folder with a random name, deleted again in finally.
            string Other = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            Ui.Run(() => { });   // окно сообщения о .NET закрывает Ui
            try
            {
                Environment.CurrentDirectory = Other;
                // Runs Program's static constructor while the current directory is the empty
                // folder.
                RuntimeHelpers.RunClassConstructor(typeof(Program).TypeHandle);
                Assert.False(File.Exists(Path.Combine(Other, "Octokit.dll")));
            }
            finally
            {
                // Restored before deleting, because the Ini helpers use a relative path in the
                // current directory.
                Environment.CurrentDirectory = Current;
                Directory.Delete(Other, true);
            }
        }
    }
}
