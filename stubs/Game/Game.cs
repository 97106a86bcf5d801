/*
 * Заглушка: игра «три в ряд», в которую играет бот (настоящая игра — другая программа).
 * Поле 8 × 8 из текстового файла (8 строк по 8 букв a–e, каждая буква — цвет) или, без файла,
 * случайное с постоянным начальным числом. Щелчок по ячейке, затем по соседней меняет их местами;
 * линии из 3 и более исчезают, ячейки сверху падают, новые берутся из Random с постоянным
 * начальным числом. Каждый обмен печатается в stdout. После заданного числа ходов игра окончена:
 * поле на две секунды становится чёрным, затем начинается новая игра.
 * Запуск: Game.exe [файл поля] [ходов в игре, по умолчанию 10]
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Game
{
    public class GameForm : Form
    {
        private const int Size8 = 8, Cell = 40, Gap = 4;
        private static readonly Color[] Colors = { Color.Red, Color.Lime, Color.Blue, Color.Yellow, Color.Magenta };
        private readonly Random Rnd = new Random(1);
        private readonly string BoardFile;
        private readonly int MovesPerGame;
        private readonly Timer GameOverTimer = new Timer { Interval = 2000 };
        /// <summary>Board[x, y]: 'a'..'e', или ' ' — пустая ячейка, пока поле чёрное.</summary>
        private char[,] Board = new char[Size8, Size8];
        private Point? Selected;
        private int Moves;

        public GameForm(string boardFile, int movesPerGame)
        {
            BoardFile = boardFile;
            MovesPerGame = movesPerGame;
            Text = "Три в ряд";
            BackColor = Color.Black;
            DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            StartPosition = FormStartPosition.Manual;
            Location = new Point(400, 100);
            ClientSize = new Size(Size8 * Cell, Size8 * Cell);
            GameOverTimer.Tick += (s, e) => { GameOverTimer.Stop(); NewGame(); };
            NewGame();
        }

        private void NewGame()
        {
            string[] Lines = BoardFile != null ? File.ReadAllLines(BoardFile) : null;
            for (int y = 0; y < Size8; y++)
                for (int x = 0; x < Size8; x++)
                    Board[x, y] = Lines != null ? Lines[y][x] : RandomItem();
            Resolve();
            Moves = 0;
            Selected = null;
            Invalidate();
        }

        private char RandomItem()
        {
            return (char)('a' + Rnd.Next(Colors.Length));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            for (int y = 0; y < Size8; y++)
                for (int x = 0; x < Size8; x++)
                    if (Board[x, y] != ' ')
                        using (SolidBrush Brush = new SolidBrush(Colors[Board[x, y] - 'a']))
                            e.Graphics.FillRectangle(Brush, x * Cell + Gap, y * Cell + Gap, Cell - 2 * Gap, Cell - 2 * Gap);
            if (Selected.HasValue)
                e.Graphics.DrawRectangle(Pens.White, Selected.Value.X * Cell + 1, Selected.Value.Y * Cell + 1, Cell - 3, Cell - 3);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Point P = new Point(e.X / Cell, e.Y / Cell);
            if (GameOverTimer.Enabled || P.X < 0 || P.Y < 0 || P.X >= Size8 || P.Y >= Size8)
                return;
            if (Selected.HasValue && Math.Abs(Selected.Value.X - P.X) + Math.Abs(Selected.Value.Y - P.Y) == 1)
            {
                Point S = Selected.Value;
                (Board[S.X, S.Y], Board[P.X, P.Y]) = (Board[P.X, P.Y], Board[S.X, S.Y]);
                Console.WriteLine("Обмен: {0} - {1}", S, P);
                Selected = null;
                Resolve();
                if (++Moves >= MovesPerGame)
                {
                    Console.WriteLine("Игра окончена");
                    for (int y = 0; y < Size8; y++)
                        for (int x = 0; x < Size8; x++)
                            Board[x, y] = ' ';
                    GameOverTimer.Start();
                }
            }
            else
                Selected = P;
            Invalidate();
        }

        /// <summary>
        /// Убирает все линии из 3 и более одинаковых ячеек, пока они есть: ячейки сверху падают,
        /// сверху приходят новые.
        /// </summary>
        private void Resolve()
        {
            while (true)
            {
                bool[,] Remove = new bool[Size8, Size8];
                bool Any = false;
                for (int y = 0; y < Size8; y++)
                    for (int x = 0; x < Size8; x++)
                    {
                        if (x + 2 < Size8 && Board[x, y] == Board[x + 1, y] && Board[x, y] == Board[x + 2, y])
                            Any = Remove[x, y] = Remove[x + 1, y] = Remove[x + 2, y] = true;
                        if (y + 2 < Size8 && Board[x, y] == Board[x, y + 1] && Board[x, y] == Board[x, y + 2])
                            Any = Remove[x, y] = Remove[x, y + 1] = Remove[x, y + 2] = true;
                    }
                if (!Any)
                    return;
                for (int x = 0; x < Size8; x++)
                {
                    int To = Size8 - 1;
                    for (int y = Size8 - 1; y >= 0; y--)
                        if (!Remove[x, y])
                            Board[x, To--] = Board[x, y];
                    for (; To >= 0; To--)
                        Board[x, To] = RandomItem();
                }
            }
        }

        [STAThread]
        static void Main(string[] args)
        {
            string File = null;
            int MovesPerGame = 10;
            foreach (string Arg in args)
                if (int.TryParse(Arg, out int Number) && Number > 0)
                    MovesPerGame = Number;
                else
                    File = Arg;
            Application.Run(new GameForm(File, MovesPerGame));
        }
    }
}
