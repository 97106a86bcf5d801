/*
 * Tests of the bot against the main window, driven through the Ui and Ini helpers. The first test
 * presses Start and expects the licence-refused message, with the bot timer off and the button
 * still reading "Старт". The second paints a fixed 8 × 8 board on a borderless form that lies
 * exactly on the field set in the settings, starts the bot by reflection and checks its first two
 * clicks. It then paints the form black and waits for the bot to stop.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Vernost.Tests
{
    public class BotTests
    {
        [Fact]
        public void LicenceIsRefusedHereAndTheBotStaysOff()
        {
            MainWindow Window = Ini.ShowMainWindow(Ini.Defaults());
            Button Start = Ui.Find<Button>(Window, "ButtonStart");
            // Post queues the click without waiting for its handler, so the test thread goes on to
            // poll for the message while the handler may still be inside a message box that Ui
            // closes in the background.
            Ui.Post(() => Start.PerformClick());
            // The wait is 60 000 ms, six times WaitFor's default.
            Assert.True(Ui.WaitFor(() => Ui.MessageShown("Лицензия не подтверждена"), 60000));
            Ui.Run(() =>
            {
                Assert.False(((Timer)Ui.Field(Window, "BotTimer")).Enabled);
                Assert.Equal("Старт", Start.Text);
            });
            Ini.Close(Window);
        }

        /// <summary>
        /// Rows are y and characters are x; each letter indexes Colors. In the first case, swapping
        /// (2, 2) 'b' with (2, 3) 'a' gives row 2 "aaa…". In the second case, swapping (7, 3) 'b'
        /// with (7, 4) 'c' gives row 4 "eabcdbbb".
        /// </summary>
        static readonly string[] Board =
        {
            "abcdeabc",
            "bcdeabcd",
            "aabdecde",
            "deabcaab",
            "eabcdbbc",
            "abcdeacd",
            "bcdeabde",
            "cdeabcea",
        };
        /// <summary>
        /// Same colours in the same order as GameForm.Colors, so each letter is drawn as the game
        /// stub would draw it.
        /// </summary>
        static readonly Color[] Colors = { Color.Red, Color.Lime, Color.Blue, Color.Yellow, Color.Magenta };

        /// <summary>
        /// Same geometry as GameForm.OnPaint: 40 px cells with a 32 px square inset by 4 px.
        /// </summary>
        static void PaintBoard(Graphics g)
        {
            for (int y = 0; y < 8; y++)
                for (int x = 0; x < 8; x++)
                    using (var Brush = new SolidBrush(Colors[Board[y][x] - 'a']))
                        g.FillRectangle(Brush, x * 40 + 4, y * 40 + 4, 32, 32);
        }

        /// <summary>
        /// Бот, запущенный за проверкой лицензии, читает поле формы теста и щёлкает две ячейки
        /// лучшего хода; когда ходов не остаётся, игра окончена и бот останавливается.
        /// </summary>
        [Theory]
        [InlineData("1", "0", 2, 2, 2, 3)]
        [InlineData("0", "4", 7, 3, 7, 4)]
        public void BotClicksTheBestMoveAndStopsAfterTheGame(string FonMode, string Combo, int x1, int y1, int x2, int y2)
        {
            // 320 × 320 at (600, 100) is eight 40 px cells, and the settings below put the field
            // on exactly these bounds (600..920, 100..420).
            var Game = PaintedForm.Show(new Rectangle(600, 100, 320, 320), PaintBoard);
            var Settings = Ini.Defaults();
            Settings["StartX"] = "600"; Settings["StartY"] = "100"; Settings["EndX"] = "920"; Settings["EndY"] = "420";
            Settings["Fon_mode"] = FonMode; Settings["Combo"] = Combo;
            MainWindow Window = Ini.ShowMainWindow(Settings);

            Ui.Run(() => Ui.Call(Window, "StartBot"));
            Assert.True(Ui.WaitFor(() => Game.Clicks.Count >= 2));
            // Click positions are client coordinates, so integer division by 40 gives the cell;
            // for example, a click at (95, 100) is cell (2, 2).
            Assert.Equal(new[] { new Point(x1, y1), new Point(x2, y2) }, Ui.Run(() => Game.Clicks.Take(2).Select(p => new Point(p.X / 40, p.Y / 40)).ToArray()));

            // Swapping the painter and calling Refresh repaints at once. This gives the all-black
            // field that GameForm shows when a game ends.
            Ui.Run(() => { Game.Painter = g => g.Clear(Color.Black); Game.Refresh(); });
            Timer BotTimer = (Timer)Ui.Field(Window, "BotTimer");
            Button Start = Ui.Find<Button>(Window, "ButtonStart");
            Assert.True(Ui.WaitFor(() => !BotTimer.Enabled && Start.Text == "Старт"));
            // «Стоп» останавливает работающего бота без проверки лицензии.
            Ui.Run(() => Ui.Call(Window, "StartBot"));
            Assert.Equal("Стоп", Ui.Run(() => Start.Text));
            Ui.Run(() => Start.PerformClick());
            Assert.False(Ui.Run(() => BotTimer.Enabled));
            Ini.Close(Window);
            Ini.Close(Game);
        }
    }
}
