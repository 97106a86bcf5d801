/*
 * Harness for the tests. Ui runs one STA thread with its own message loop. A never-shown Host form
 * on that thread carries test code there through Invoke and BeginInvoke. A thread-pool timer
 * closes message boxes every 200 ms and records their text. Ini writes and reads Settings.ini in
 * the current directory and opens MainWindow on it, waiting for the version-check message.
 * PaintedForm is a borderless form drawn by a delegate that records mouse clicks. Because all
 * windows share the one thread, tests run one at a time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using IniParser;
using IniParser.Model;
using Xunit;

// Окна тестов живут в одном потоке с циклом сообщений, поэтому тесты идут по одному.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Vernost.Tests
{
    /// <summary>
    /// Поток WinForms для тестов: Run выполняет код в нём. Окна сообщений (MessageBox) закрываются
    /// сами, их тексты собираются в Messages.
    /// </summary>
    static class Ui
    {
        /// <summary>
        /// Its handle lives on the UI thread, so Invoke on it runs code there.
        /// </summary>
        static readonly Form Host;
        /// <summary>
        /// Written from the timer thread and read by tests; every access locks the list itself.
        /// </summary>
        public static readonly List<string> Messages = new List<string>();
        static readonly System.Threading.Timer BoxCloser;

        static Ui()
        {
            // Поток не обращается к полям Ui: они ждали бы конца этого статического конструктора.
            var Ready = new ManualResetEventSlim();
            Form Created = null;
            var Thread = new Thread(() =>
            {
                Created = new Form();
                // Reading Handle creates the window handle on this thread; Invoke on Host needs a
                // handle, and the handle fixes the thread that Invoke targets.
                IntPtr Handle = Created.Handle;
                Ready.Set();
                // Runs the loop with no main form; IsBackground lets the process end while the
                // loop still runs.
                Application.Run();
            }) { IsBackground = true };
            // The apartment state must be set before Start.
            Thread.SetApartmentState(ApartmentState.STA);
            Thread.Start();
            // Returns once Host's handle exists.
            Ready.Wait();
            Host = Created;
            // The first tick comes after 200 ms, then one every 200 ms.
            BoxCloser = new System.Threading.Timer(_ => CloseMessageBoxes(), null, 200, 200);
        }

        static void CloseMessageBoxes()
        {
            // The box is found by its type name. ToArray takes a snapshot, because closing a box
            // changes OpenForms during the loop.
            foreach (Form Box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToArray())
            {
                // Boxes not yet shown are left for a later tick.
                if (!Box.IsHandleCreated || !Box.Visible)
                    continue;
                // The text is read by reflection from a private field; if the field is absent, an
                // empty string is recorded.
                string Text = Box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(Box) as string;
                try
                {
                    // Close runs on the box's own thread. The text is recorded only after the
                    // close succeeds; a failure leaves the box for the next tick.
                    Box.Invoke(new Action(Box.Close));
                    lock (Messages)
                        Messages.Add(Text ?? "");
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Blocks until the code has run on the UI thread; an exception thrown there, including a
        /// failed assertion, comes back to the caller.
        /// </summary>
        public static T Run<T>(Func<T> Code) => (T)Host.Invoke(Code);
        public static void Run(Action Code) => Host.Invoke(Code);
        /// <summary>
        /// Returns at once; used where the queued code may sit in a message box or another modal
        /// window.
        /// </summary>
        public static void Post(Action Code) => Host.BeginInvoke(Code);

        /// <summary>
        /// Checks the condition on the UI thread every 50 ms. The default of 10 000 ms allows up to
        /// 200 checks, and a timeout returns false instead of throwing.
        /// </summary>
        public static bool WaitFor(Func<bool> Condition, int Milliseconds = 10000)
        {
            for (int t = 0; t < Milliseconds; t += 50)
            {
                if (Run(Condition))
                    return true;
                Thread.Sleep(50);
            }
            return false;
        }

        /// <summary>
        /// Matches any message recorded since the process began, by substring.
        /// </summary>
        public static bool MessageShown(string Part) { lock (Messages) return Messages.Any(m => m.Contains(Part)); }

        /// <summary>
        /// Searches all nested controls and throws unless exactly one has the name.
        /// </summary>
        public static T Find<T>(Form Form, string Name) where T : Control => (T)Form.Controls.Find(Name, true).Single();

        public static object Field(object Owner, string Name) =>
            Owner.GetType().GetField(Name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Owner);

        public static void Call(object Owner, string Name, params object[] Args) =>
            Owner.GetType().GetMethod(Name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Owner, Args);

        /// <summary>Открытая форма типа T, когда она появится.</summary>
        public static T OpenForm<T>() where T : Form
        {
            T Result = null;
            // Only visible forms count; the type name is the message if the wait fails.
            Assert.True(WaitFor(() => (Result = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible)) != null), typeof(T).Name);
            return Result;
        }
    }

    /// <summary>INI главного окна в текущей папке.</summary>
    static class Ini
    {
        public const string Path = "Settings.ini";

        /// <summary>
        /// Defaults used by the tests; Top here is 600, not the 0 of a created file.
        /// </summary>
        public static Dictionary<string, string> Defaults() => new Dictionary<string, string>
        {
            ["Left"] = "0", ["Top"] = "600", ["StartX"] = "0", ["StartY"] = "0", ["EndX"] = "300", ["EndY"] = "300",
            ["CountGame"] = "1", ["Combo"] = "0", ["Fon_mode"] = "0", ["Visual_enable"] = "0", ["Visual_percent"] = "100",
            ["Visual_coordX"] = "0", ["Visual_coordY"] = "0", ["Visual_opacity"] = "100", ["PKoff"] = "0", ["TopMost"] = "0",
        };

        /// <summary>
        /// Writes a single [Default] section with "key = value" lines.
        /// </summary>
        public static void Write(Dictionary<string, string> Keys) =>
            File.WriteAllLines(Path, new[] { "[Default]" }.Concat(Keys.Select(k => k.Key + " = " + k.Value)));

        public static KeyDataCollection Read() => new FileIniDataParser().ReadFile(Path)["Default"];

        /// <summary>
        /// Показывает главное окно на этом INI (null — без файла) и ждёт сообщения проверки версии.
        /// </summary>
        public static MainWindow ShowMainWindow(Dictionary<string, string> Keys)
        {
            // Deleting the file makes the window start without one.
            if (Keys == null)
                File.Delete(Path);
            else
                Write(Keys);
            // Counts messages before the window opens, so only a new version message ends the
            // wait.
            int Before;
            lock (Ui.Messages)
                Before = Ui.Messages.Count;
            MainWindow Window = Ui.Run(() => { var w = new MainWindow(); w.Show(); return w; });
            // The result is not checked; after 15 s the window is returned anyway.
            Ui.WaitFor(() => Ui.MessageShown("версию") && Ui.Messages.Count > Before, 15000);
            return Window;
        }

        public static void Close(Form Window) => Ui.Run(() => Window.Close());
    }

    /// <summary>Форма без рамки, залитая в тесте; для предпросмотра и игры бота.</summary>
    class PaintedForm : Form
    {
        /// <summary>
        /// Public and replaceable: BotTests swaps it to paint the form black.
        /// </summary>
        public Action<Graphics> Painter;
        /// <summary>
        /// Filled on the UI thread; tests read it through Ui.Run.
        /// </summary>
        public readonly List<Point> Clicks = new List<Point>();

        public PaintedForm(Rectangle Bounds, Action<Graphics> Painter)
        {
            this.Painter = Painter;
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            BackColor = Color.Black;
            ShowInTaskbar = false;
            // With a manual start position, the form appears exactly at these bounds.
            this.Bounds = Bounds;
        }

        protected override void OnPaint(PaintEventArgs e) => Painter(e.Graphics);
        protected override void OnMouseDown(MouseEventArgs e) => Clicks.Add(e.Location);

        public static PaintedForm Show(Rectangle Bounds, Action<Graphics> Painter) =>
            Ui.Run(() => { var f = new PaintedForm(Bounds, Painter); f.Show(); f.Refresh(); return f; });
    }
}
