/*
 * Shows a borderless, always-on-top preview of one region of another window, scaled by a
 * percentage, and closes itself when that window disappears. A thread-pool timer invalidates the
 * form every 20 ms, and each Paint grabs a fresh bitmap of the source window and copies the chosen
 * region. The same timer toggles the click-through extended style, so clicks pass to whatever lies
 * beneath, except while the cursor is over the two 12-pixel squares in the top-right corner.
 * Pressing the rightmost square closes the preview, and pressing the square beside it drags the
 * window.
 */
namespace Vernost
{
    using System;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;
    using static MainWindow;
    public partial class FormWindowThumbnail : Form
    {
        // --- Константы Win32 ---
        private const uint WS_EX_TRANSPARENT = 0x00000020;
        private const uint WS_EX_LAYERED = 0x00080000;
        private const uint WS_EX_TOPMOST = 0x00000008;
        private const uint LWA_ALPHA = 0x00000002;
        private const uint HTCAPTION = 0x00000002;
        private const uint WM_CLOSE = 0x0010;
        private IntPtr HandleForm;
        private System.Threading.Timer timer;
        private IntPtr WindowSource;
        private Rectangle RectImagePaint;
        /// <summary>
        /// True after the clickable style was applied and false after the click-through one, so the
        /// timer changes the style only on transitions; starting true makes the first tick away
        /// from the squares reapply click-through.
        /// </summary>
        private bool TransparentFlag = true;
        public FormWindowThumbnail(IntPtr WindowHandle, Point StartPos, Rectangle RectImage, int Percent, double OpacityWindow)
        {
            InitializeComponent();
            // FormThumbnailHandle is a static reached through the using static of MainWindow;
            // reading Handle here forces the native window to exist so it can be styled before the
            // form is shown.
            FormThumbnailHandle = this.Handle;
            WindowSource = WindowHandle;
            // Any pixel in exactly this color is shown as transparent.
            TransparencyKey = Color.FromArgb(1, 0, 0);
            Opacity = OpacityWindow;
            HandleForm = this.Handle;
            this.Location = StartPos;
            RectImagePaint = RectImage;
            WinApi.WINDOWINFO pwi = new WinApi.WINDOWINFO();
            WinApi.GetWindowInfo(WindowHandle, ref pwi);
            Rectangle ScreenBounds = Screen.FromPoint(StartPos).Bounds;
            // Narrows the source region so the scaled preview stops at the right edge of the screen
            // it starts on: on a 1920-pixel screen at X 1700, a width of 400 at 100 percent gives
            // 2100, so the width becomes 220; at 50 percent the 200-pixel preview already fits.
            if (StartPos.X + RectImagePaint.Width * Percent / 100 > ScreenBounds.Right)
                RectImagePaint.Width = (ScreenBounds.Right - StartPos.X) * 100 / Percent;

            // Only the width is clamped; the height is scaled as given.
            this.Size = new Size(RectImagePaint.Width * Percent / 100, RectImagePaint.Height * Percent / 100);

            // Устанавливаем окно как слоистое + прозрачное + поверх других окон.
            WinApi.SetWindowLongPtr(this.Handle, -20, (IntPtr)(WS_EX_LAYERED | WS_EX_TRANSPARENT | WS_EX_TOPMOST));

            // Создаем таймер, который делает окно прозрачным для событий мыши.
            TimerCallback timerCallback = new TimerCallback(TimerFunc);
            // The timer starts only once it is stored, since TimerFunc disposes it; the first tick
            // then runs at once, and every 20 ms after on a pool thread rather than the UI thread.
            timer = new System.Threading.Timer(timerCallback, 0, Timeout.Infinite, 20);
            timer.Change(0, 20);
        }
        public void TimerFunc(Object state)
        {
            if (!WinApi.IsWindow(WindowSource))
            {
                // The timer is disposed before the close message so no later tick touches the
                // closing form; SendMessage waits until the form has handled the close.
                timer.Dispose();
                WinApi.SendMessage(HandleForm, WM_CLOSE, 0, 0);
            }
            else
            {
                byte Alpha;
                uint flg;
                uint key;

                WinApi.GetLayeredWindowAttributes(HandleForm, out key, out Alpha, out flg);
                // With LWA_ALPHA set and alpha 0 the form is invisible, so the tick skips both the
                // repaint and the style switching.
                if (flg == LWA_ALPHA && Alpha == 0) // If FormThumbnail == Transparent
                    return;
                // Invalidating the whole client every tick keeps the preview live, since Paint
                // recaptures the source window each time.
                WinApi.InvalidateRect(HandleForm, IntPtr.Zero, true);
                WinApi.GetWindowRect(HandleForm, out WinApi.Rect FormPosition);
                // The squares are tested in screen coordinates against the cursor: first the close
                // square at the right edge, then the one 12 pixels to its left.
                Rectangle rectCloseButton = new Rectangle(FormPosition.Right - 12, FormPosition.Top, 12, 12);
                bool FlagCursorInRectButton = rectCloseButton.Contains(Cursor.Position);
                if (!FlagCursorInRectButton)
                {
                    rectCloseButton = new Rectangle(FormPosition.Right - 24, FormPosition.Top, 12, 12);
                    FlagCursorInRectButton = rectCloseButton.Contains(Cursor.Position);
                }

                if (FlagCursorInRectButton)
                {
                    if (!TransparentFlag)
                    {
                        WinApi.SetWindowLongPtr(HandleForm, -20, (IntPtr)(WS_EX_LAYERED | WS_EX_TOPMOST));
                        TransparentFlag = true;
                    }
                }
                else
                {
                    if (TransparentFlag)
                    {
                        WinApi.SetWindowLongPtr(HandleForm, -20, (IntPtr)(WS_EX_LAYERED | WS_EX_TRANSPARENT | WS_EX_TOPMOST));
                        TransparentFlag = false;
                    }
                }
            }
        }
        private void FormWindowThumbnail_Paint(object sender, PaintEventArgs e)
        {
            Bitmap img = Imaging.GetImage(WindowSource);

            if (img == null)
                return;
            // Copies RectImagePaint from the source bitmap, stretched into the full client area,
            // which yields the Percent scaling; a partial repaint draws only its clip of it.
            e.Graphics.DrawImage(img, ClientRectangle, RectImagePaint, GraphicsUnit.Pixel);
            img.Dispose();

            Rectangle rectClose = new Rectangle(ClientRectangle.Width - 12, 0, 12, 12);
            Rectangle rectOpacity = new Rectangle(ClientRectangle.Width - 24, 0, 12, 12);
            Pen penX = new Pen(Color.White, 2);
            e.Graphics.FillRectangle(Brushes.Red, rectClose);
            e.Graphics.FillRectangle(Brushes.White, rectOpacity);
            e.Graphics.DrawLine(penX, ClientRectangle.Width - 11, 2, ClientRectangle.Width - 3, 9);
            e.Graphics.DrawLine(penX, ClientRectangle.Width - 11, 9, ClientRectangle.Width - 3, 2);
            // Границы
            rectClose.X--;
            rectOpacity.Width--;
            rectClose.Height--;
            rectOpacity.Height--;

            e.Graphics.DrawRectangle(Pens.Black, rectClose);
            e.Graphics.DrawRectangle(Pens.Black, rectOpacity);
            penX.Dispose();
        }
        private void FormWindowThumbnail_MouseDown(object sender, MouseEventArgs e)
        {
            WinApi.GetWindowRect(HandleForm, out WinApi.Rect FormPosition);
            Rectangle rectCloseButton = new Rectangle(FormPosition.Right - 12, FormPosition.Top, 12, 12);

            // Only the close square acts here; any other press becomes a window drag through
            // HTCAPTION.
            if (rectCloseButton.Contains(Cursor.Position))
            {
                timer.Dispose();
                Close();
                return;
            }

            this.Capture = false;
            Message handlerMessage = Message.Create(this.Handle, 0xA1, (IntPtr)HTCAPTION, IntPtr.Zero);
            WndProc(ref handlerMessage);
        }
    }
}
