/*
 * Tests of the field frame and the preview window. MarkField presses the "Игровое поле" button,
 * waits for FormRectangle, moves it and ends it with a key. It returns the bounds the frame opened
 * with, which are the field as it stood before. The first test expects Space to take the new frame
 * and Escape to keep the old one, in memory and in the saved INI. The second shows a red-and-blue
 * source window and checks the preview's place, size and pixels, and that it closes with its
 * checkbox or with the source.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Vernost.Tests
{
    public class FieldAndPreviewTests
    {
        /// <summary>
        /// OnKeyDown is protected, so it is called by reflection; the form's key handling runs
        /// without a real keystroke or focus.
        /// </summary>
        static void Press(Form Form, Keys Key) =>
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form, new object[] { new KeyEventArgs(Key) });

        /// <summary>Открывает рамку кнопкой «Игровое поле», двигает её и закрывает клавишей.</summary>
        static Rectangle MarkField(MainWindow Window, Rectangle Frame, Keys Key)
        {
            // Post rather than Run, so the test thread can go on to find the frame without waiting
            // for the click handler to return.
            Ui.Post(() => Ui.Find<Button>(Window, "ButtonField").PerformClick());
            var Rectangle = Ui.OpenForm<FormRectangle>();
            Rectangle Shown = Ui.Run(() => Rectangle.Bounds);
            // The frame is moved and the key pressed in one call on the UI thread.
            Ui.Run(() => { Rectangle.Bounds = Frame; Press(Rectangle, Key); });
            Assert.True(Ui.WaitFor(() => Rectangle.IsDisposed));
            return Shown;
        }

        [Fact]
        public void FieldIsMarkedWithSpaceAndKeptOnEscape()
        {
            var Settings = Ini.Defaults();
            Settings["StartX"] = "100"; Settings["StartY"] = "120"; Settings["EndX"] = "400"; Settings["EndY"] = "360";
            MainWindow Window = Ini.ShowMainWindow(Settings);
            var Marked = new Rectangle(150, 130, 200, 210);

            // The frame opens on the field from the settings: StartX 100 and EndX 400 give width
            // 300, and StartY 120 and EndY 360 give height 240.
            Assert.Equal(new Rectangle(100, 120, 300, 240), MarkField(Window, Marked, Keys.Space));
            Assert.Equal(Marked, FormRectangle.ResultForm);
            Assert.Equal(Marked, Ui.Run(() => Ui.Field(Window, "Field")));

            // After Escape, the frame opened at Marked, which shows that Space stored it, and the
            // move to (10, 10, 50, 50) was dropped.
            Assert.Equal(Marked, MarkField(Window, new Rectangle(10, 10, 50, 50), Keys.Escape));
            Assert.Equal(Marked, FormRectangle.ResultForm);
            Assert.Equal(Marked, Ui.Run(() => Ui.Field(Window, "Field")));

            Ini.Close(Window);
            var Saved = Ini.Read();
            // The far corner is saved, not the size: 150 + 200 = 350 and 130 + 210 = 340.
            Assert.Equal(new[] { "150", "130", "350", "340" }, new[] { Saved["StartX"], Saved["StartY"], Saved["EndX"], Saved["EndY"] });
        }

        [Fact]
        public void PreviewShowsTheFieldScaledAndClosesWithItsWindow()
        {
            // Окно-источник: левая половина красная, правая синяя; поле — его середина.
            var Source = PaintedForm.Show(new Rectangle(600, 100, 200, 200), g =>
            {
                g.FillRectangle(Brushes.Red, 0, 0, 100, 200);
                g.FillRectangle(Brushes.Blue, 100, 0, 100, 200);
            });
            var Settings = Ini.Defaults();
            // The field is the middle 100 × 100 of the source at (600, 100). Source x 650..700 is
            // red and 700..750 is blue.
            Settings["StartX"] = "650"; Settings["StartY"] = "150"; Settings["EndX"] = "750"; Settings["EndY"] = "250";
            // At 50 percent, the 100 × 100 field gives a 50 × 50 preview at (100, 400), as
            // asserted below.
            Settings["Visual_percent"] = "50"; Settings["Visual_coordX"] = "100"; Settings["Visual_coordY"] = "400";
            Settings["Visual_enable"] = "1";
            // Предпросмотр открывается уже при запуске.
            MainWindow Window = Ini.ShowMainWindow(Settings);
            CheckBox Show = Ui.Find<CheckBox>(Window, "CheckShowGameField");
            var Preview = Ui.OpenForm<FormWindowThumbnail>();
            Assert.Equal(new Rectangle(100, 400, 50, 50), Ui.Run(() => Preview.Bounds));
            Assert.True(Ui.WaitFor(() =>
            {
                // The screen is captured where the preview lies. Preview x 8 maps to source x 650
                // + 16 = 666 (red), and x 36 maps to 650 + 72 = 722 (blue). WaitFor repeats this
                // until the preview has been drawn.
                Bitmap Screen = Imaging.GetImage(IntPtr.Zero, new Rectangle(100, 400, 50, 50));
                return Screen.GetPixel(8, 30).ToArgb() == Color.Red.ToArgb() && Screen.GetPixel(36, 30).ToArgb() == Color.Blue.ToArgb();
            }));

            Ui.Run(() => Show.Checked = false);
            Assert.True(Ui.WaitFor(() => Preview.IsDisposed));

            // Checking the box again opens a new preview; this time closing the source window must
            // close it.
            Ui.Run(() => Show.Checked = true);
            Preview = Ui.OpenForm<FormWindowThumbnail>();
            Ini.Close(Source);
            Assert.True(Ui.WaitFor(() => Preview.IsDisposed));
            Ini.Close(Window);
        }
    }
}
