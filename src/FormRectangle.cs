/*
 * Shows a borderless, always-on-top frame that the user moves and resizes to mark a screen area,
 * with an optional message drawn near its corner. WndProc turns the edges and three of the corners
 * into resize handles, and a left press anywhere else drags the whole window. Space, Escape or the
 * red button end the session. Only an OK close, from Space or the button, copies the window's
 * location and size into the static ResultForm for the caller to read after the form closes.
 * Escape leaves ResultForm unchanged.
 */
namespace Vernost
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public partial class FormRectangle : Form
    {
        /// <summary>
        /// Opacity applies to the whole window, frame and text alike; an empty textMessage makes
        /// Paint draw nothing.
        /// </summary>
        public FormRectangle(string textMessage, Color colorText, double opacity)
        {
            InitializeComponent();
            TextMessage = textMessage;
            ColorText = colorText;
            Opacity = opacity;
        }
        string TextMessage = "";
        Color ColorText = Color.Black;
        /// <summary>
        /// Static so it outlives the form; holds the last rectangle accepted with OK, in screen
        /// coordinates, and stays Empty until the first such close.
        /// </summary>
        public static Rectangle ResultForm = Rectangle.Empty;
        /// <summary>
        /// Thickness in pixels of the edge bands that act as resize handles, against the 10-pixel
        /// corner squares set by SizeAngle.
        /// </summary>
        private readonly int WidthFrame = 3;
        private readonly int SizeAngle = 10;
        protected const int WM_NCHITTEST = 0x0084;
        protected const int HTBOTTOM = 15;
        protected const int HTRIGHT = 11;
        protected const int HTLEFT = 10;
        protected const int HTBOTTOMRIGHT = 17;
        protected const int HTCAPTION = 0x2;
        protected const int HTBOTTOMLEFT = 16;
        protected const int HTTOP = 12;
        protected const int HTTOPLEFT = 13;
        protected const int HTTOPRIGHT = 14;
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_NCHITTEST)
            {
                // The hit-test point arrives in screen coordinates, with X in the low 16 bits and
                // Y in the high bits; after conversion to client coordinates it can be compared
                // with ClientSize.
                Point p = new Point((short)(m.LParam.ToInt32() & 0xffff), m.LParam.ToInt32() >> 16);
                p = PointToClient(p);

                // Угловые зоны.
                if (p.X <= SizeAngle && p.Y <= SizeAngle)
                {
                    m.Result = (IntPtr)HTTOPLEFT;
                    return;
                }
                // Corners are tested before sides so a point in both zones resizes diagonally; in
                // a 300 by 300 client, (5, 295) gives bottom-left rather than left or bottom.
                if (p.X <= SizeAngle && p.Y >= ClientSize.Height - SizeAngle)
                {
                    m.Result = (IntPtr)HTBOTTOMLEFT;
                    return;
                }
                if (p.X >= ClientSize.Width - SizeAngle && p.Y >= ClientSize.Height - SizeAngle)
                {
                    m.Result = (IntPtr)HTBOTTOMRIGHT;
                    return;
                }

                // Боковые зоны.
                // Нижняя сторона
                if (p.Y >= ClientSize.Height - WidthFrame)
                {
                    m.Result = (IntPtr)HTBOTTOM;
                    return;
                }
                // Правая сторона
                if (p.X >= ClientSize.Width - WidthFrame)
                {
                    m.Result = (IntPtr)HTRIGHT;
                    return;
                }
                // Левая сторона
                if (p.X <= WidthFrame)
                {
                    m.Result = (IntPtr)HTLEFT;
                    return;
                }
                // Верхняя сторона
                if (p.Y <= WidthFrame)
                {
                    m.Result = (IntPtr)HTTOP;
                    return;
                }
            }
            // Points outside every band fall through to the default handler, which reports client
            // area, so MouseDown receives them.
            base.WndProc(ref m);
        }
        private void FormRectangle_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult == System.Windows.Forms.DialogResult.OK)
                ResultForm = new Rectangle(this.Location, this.Size);
        }

        private void FormRectangle_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // Releasing capture and handing the press to WndProc with the HTCAPTION hit code
                // lets the system move the window as if its caption were dragged, since the form
                // has neither border nor title bar.
                Capture = false;
                Message handleW = Message.Create(Handle, 0xA1, new IntPtr(HTCAPTION), IntPtr.Zero);
                WndProc(ref handleW);
            }
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            // DialogResult must be set before closing, because FormClosing stores ResultForm only
            // for OK.
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }

        private void FormRectangle_Paint(object sender, PaintEventArgs e)
        {
            if (TextMessage == "")
                return;

            using (Font myFont = new Font("Arial", 16))
            using (SolidBrush brush = new SolidBrush(ColorText))
                e.Graphics.DrawString(TextMessage, myFont, brush, 10, 10);
        }

        private void FormRectangle_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Space)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                DialogResult = DialogResult.Cancel;
                Close();
            }
        }

        /// <summary>
        /// Repeats the form's key handling for when the button has focus, so Space and Escape
        /// behave the same there.
        /// </summary>
        private void buttonClose_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Space)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                DialogResult = DialogResult.Cancel;
                Close();
            }
        }

        private void FormRectangle_Shown(object sender, EventArgs e)
        {
            // Activation gives the form keyboard focus as soon as it appears, so Space and Escape
            // work without a click first.
            this.Activate();
        }
    }
}
