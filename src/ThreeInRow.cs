/*
 * Finds and ranks moves in a match-three grid held as a char array indexed [x, y]. FieldMove tries
 * every swap of two adjacent non-'*' cells on the array itself. It flattens each result into two
 * strings, one line per x and one per y, and finds runs of three or more equal characters with a
 * regex. With Recursion set, it also lets CalcOffset and OffsetItems clear those cells and shift
 * the remaining pieces toward higher y, so that cascading runs are counted. Each swap that forms a
 * run becomes a Move, FindBestMove picks one of them by a numbered criterion, and FieldShowConsole
 * renders the grid as text.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Drawing;
/// <summary>
/// Вспомогательный класс для решения задачи «Три в ряд».
///
/// 1) Класс содержит описание возможного хода. Ход представляет собой обмен
///    соседних элементов.
/// 2) Класс содержит метод определения всех возможных ходов.
/// 3) Класс содержит метод поиска наилучшего хода по различным критериям.
///
/// Содержимое элементов поля:
/// —Любой символ, кроме «!», «?» и «*» – обычный игровой элемент
/// —Звездочка    – недоступная для игры ячейка (препятствие или пустота)
/// </summary>

namespace Vernost
{
    /// <summary>
    /// All members are static and keep no state between calls; the field array is passed into each
    /// call.
    /// </summary>
    public class ThreeInRow
    {
        /// <summary>
        /// Структура, описывающая ход на игровом поле
        /// </summary>
        public struct Move
        {
            /// <summary>
            /// FieldMove always sets End one step past Start, along y in the first pass and along x
            /// in the second.
            /// </summary>
            public Point Start, End;                 // Координаты начала и конца хода
            /// <summary>
            /// With Recursion this includes cells from every cascade round, less one for each round
            /// in which a vertical-string run and a horizontal-string run share a cell.
            /// </summary>
            public int TotalItems;                   // Всего новый элементов после хода
            public int MaxLen;                       // Длина самой длинной найденной линии
            /// <summary>
            /// Keys are one-character strings compared case-insensitively under the current
            /// culture, so 'a' and 'A' share one entry.
            /// </summary>
            public Hashtable Values;                 // Ключом является значение (цифра), а значением – кол-во элементов этого значения
            /// <summary>
            /// Set when, in any round, a run found in S1 shares at least one cell with a run found
            /// in S0.
            /// </summary>
            public bool Intersection;                // На результат хода влияет перекрестные линии
            /// <summary>Ячейки поля, которые исчезнут в результате хода</summary>
            public List<Point> Cells;
        }

        /// <summary>
        /// Функция перебора всех возможных ходов
        /// </summary>
        /// <param name="Field"></param>
        /// <param name="Recursion">Признак учета смещений после исчезающих элементов (каскадных) при подсчете кол-ва элементов</param>
        /// <returns></returns>
        public static List<Move> FieldMove(char[,] Field, bool Recursion)
        {
            // Each candidate swap is made in place, scored, recorded if it forms at least one run,
            // and then undone, so the caller's array is unchanged on return.
            List<Move> ListMove = new List<Move>();
            // The space between lines in FieldToString output differs from the cells around it, so
            // a run never spans two lines as long as no cell holds a space.
            Regex oRg = new Regex(@"([^!?*])\1{2,}");           //Строка имеет вид {число, буква или смайл} {то же значение} {то же значение еще по одному}
            // X and Y are upper bounds, not sizes: a 5 by 7 array gives X = 4 and Y = 6.
            int X = Field.GetUpperBound(0), Y = Field.GetUpperBound(1);
            // First pass: the swapped cells differ in the second index, and y stops one short of Y
            // so that y + 1 stays in range.
            for (int x = 0; x < X + 1; x++)                 //перебираем игровое поле горизонтально
                for (int y = 0; y < Y; y++)
                {
                    int TotalItems = 0;
                    int MaxLen = 0;
                    bool Intersection = false;
                    // Pairs with a '*' cell are skipped, because star cells take no part in a
                    // move.
                    if (Field[x, y] != '*' && Field[x, y + 1] != '*')
                    {
                        (Field[x, y + 1], Field[x, y]) = (Field[x, y], Field[x, y + 1]);
                        // S0 holds one line per x (all y values, then a space, so stride Y + 2);
                        // S1 holds one line per y (stride X + 2).
                        string S0 = FieldToString(Field, 0), S1 = FieldToString(Field, 1);
                        List<Point> CellList = new List<Point>();
                        bool FlagR = false;        //признак наличия записи в Cells
                        Hashtable Values = new Hashtable(StringComparer.Create(System.Globalization.CultureInfo.CurrentCulture, true));
                        // Without Recursion this loop runs once. With it, each round clears the
                        // matched cells through CalcOffset and searches again, until a round finds
                        // no run.
                        while (true)               //цикл учета каскадных исчезновений
                        {
                            MatchCollection MC0 = oRg.Matches(S0), MC1 = oRg.Matches(S1);
                            List<int> MatchCoordinates = new List<int>();               //координаты линий с одинаковыми значениями (длиной>=3)
                            List<int> MatchCoordHorisont = new List<int>();             //горизонтали
                            List<int> First0 = new List<int>();                         //первая из горизонталей
                            if (MC0.Count > 0)
                            {
                                for (int idx = 0; idx < MC0.Count; idx++)
                                {
                                    for (int i = 0; i < MC0[idx].Length; i++)
                                    {
                                        // Match positions in S0 already use S0 indexing, so they
                                        // are stored unchanged.
                                        MatchCoordinates.Add(MC0[idx].Index + i);
                                        First0.Add(MC0[idx].Index + i);
                                    }
                                    TotalItems += MC0[idx].Length;
                                    if (MC0[idx].Length > MaxLen)
                                        MaxLen = MC0[idx].Length;
                                    //подсчитываем значение (смайл или цифра)
                                    string S = MC0[idx].Value[0].ToString();
                                    if (Values.ContainsKey(S))
                                        Values[S] = (int)Values[S] + MC0[idx].Length;
                                    else
                                        Values.Add(S, MC0[idx].Length);
                                }
                            }
                            if (MC1.Count > 0)
                            {
                                for (int idx = 0; idx < MC1.Count; idx++)
                                {
                                    for (int i = 0; i < MC1[idx].Length; i++)
                                    {
                                        int A = MC1[idx].Index + i;         //координаты считаются в транспонированном поле, поэтому пересчитываем
                                        // Converts A = y*(X+2) + x in S1 to y + x*(Y+2) in S0.
                                        // Example with X = 1, Y = 2: cell (1,2) has A = 7, and B =
                                        // 7/3 + 7%3*4 = 2 + 4 = 6, which equals 1*4 + 2.
                                        int B = A / (X + 2) + A % (X + 2) * (Y + 2);
                                        MatchCoordinates.Add(B);
                                        MatchCoordHorisont.Add(B);
                                    }
                                    TotalItems += MC1[idx].Length;
                                    if (MC1[idx].Length > MaxLen)
                                        MaxLen = MC1[idx].Length;
                                    //подсчитываем значение (смайл или цифра)
                                    string S = MC1[idx].Value[0].ToString();
                                    if (Values.ContainsKey(S))
                                        Values[S] = (int)Values[S] + MC1[idx].Length;
                                    else
                                        Values.Add(S, MC1[idx].Length);
                                }
                            }
                            // The exit test comes after counting, which is harmless because a
                            // round with no runs adds nothing.
                            if (MC0.Count <= 0 && MC1.Count <= 0) break;
                            //заполняем список координат
                            if (!FlagR)
                            {
                                // Cells is filled only in the first round, that is, with the cells
                                // the swap itself clears. Later cascade rounds change the counts
                                // but not this list.
                                FlagR = true;
                                for (int idx = 0; idx < MatchCoordinates.Count; idx++)
                                {
                                    int j = (Y + 1);
                                    int CoordCell = MatchCoordinates[idx];
                                    // Drops the separators: dividing the S0 index x*(Y+2) + y by Y
                                    // + 2 gives x, and subtracting x leaves x*(Y+1) + y, which j
                                    // splits back into (x, y). Example with Y = 2: index 6 becomes
                                    // 6 - 1 = 5, giving Point(1, 2).
                                    CoordCell -= CoordCell / (j + 1);
                                    Point NextCell = new Point(CoordCell / j, CoordCell % j);
                                    // A cell in both a horizontal and a vertical run appears twice
                                    // in MatchCoordinates but is kept once here.
                                    if (!CellList.Contains(NextCell)) CellList.Add(NextCell);
                                }
                            }
                            // A shared cell is counted once for each direction. The total is
                            // lowered by only one per round, however many cells are shared.
                            if (MC0.Count > 0 && MC1.Count > 0 && MatchCoordHorisont.Intersect(First0).Count() > 0)
                            {
                                Intersection = true;
                                TotalItems--;
                            }
                            // With Recursion, CalcOffset rewrites S0 and S1 with the cleared cells
                            // as '?' and the pieces shifted, and the next round scans those new
                            // strings.
                            if (!Recursion) break;
                            //смещение для рекурсии
                            CalcOffset(Field, MatchCoordinates, ref S0, ref S1);
                        }
                        // A swap that forms no run scores 0 and is not listed.
                        if (TotalItems > 0)
                        {
                            // After this the swap is reversed, so the next pair is tried against
                            // the original field.
                            Move NMove = new Move() { Start = new Point(x, y), End = new Point(x, y + 1), TotalItems = TotalItems, MaxLen = MaxLen, Values = Values, Intersection = Intersection, Cells = CellList };
                            ListMove.Add(NMove);
                        }
                        (Field[x, y], Field[x, y + 1]) = (Field[x, y + 1], Field[x, y]);
                    }
                }

            // Second pass: the swapped cells differ in the first index, and x stops one short of
            // X. Scoring is identical to the first pass.
            for (int x = 0; x < X; x++)                      //перебираем игровое поле вертикально
                for (int y = 0; y < Y + 1; y++)
                {
                    if (Field[x, y] != '*' && Field[x + 1, y] != '*')
                    {
                        int TotalItems = 0;
                        int MaxLen = 0;
                        bool Intersection = false;
                        (Field[x + 1, y], Field[x, y]) = (Field[x, y], Field[x + 1, y]);
                        string S0 = FieldToString(Field, 0), S1 = FieldToString(Field, 1);
                        List<Point> CellList = new List<Point>();
                        bool FlagR = false;        //признак наличия записи в Cells
                        Hashtable Values = new Hashtable(StringComparer.Create(System.Globalization.CultureInfo.CurrentCulture, true));
                        while (true)               //цикл учета каскадных исчезновений
                        {
                            MatchCollection MC0 = oRg.Matches(S0), MC1 = oRg.Matches(S1);
                            List<int> MatchCoordinates = new List<int>();               //координаты линий с одинаковыми значениями (длиной>=3)
                            List<int> MatchCoordHorisont = new List<int>();             //горизонтали
                            List<int> First0 = new List<int>();                         //первая из горизонталей
                            if (MC0.Count > 0)
                            {
                                for (int idx = 0; idx < MC0.Count; idx++)
                                {
                                    for (int i = 0; i < MC0[idx].Length; i++)
                                    {
                                        MatchCoordinates.Add(MC0[idx].Index + i);
                                        First0.Add(MC0[idx].Index + i);
                                    }
                                    TotalItems += MC0[idx].Length;
                                    if (MC0[idx].Length > MaxLen)
                                        MaxLen = MC0[idx].Length;
                                    //подсчитываем значение (смайл или цифра)
                                    string S = MC0[idx].Value[0].ToString();
                                    if (Values.ContainsKey(S))
                                        Values[S] = (int)Values[S] + MC0[idx].Length;
                                    else
                                        Values.Add(S, MC0[idx].Length);
                                }
                            }
                            if (MC1.Count > 0)
                            {
                                for (int idx = 0; idx < MC1.Count; idx++)
                                {
                                    for (int i = 0; i < MC1[idx].Length; i++)
                                    {
                                        int A = MC1[idx].Index + i;         //координаты считаются в транспонированном поле, поэтому пересчитываем
                                        int B = A / (X + 2) + A % (X + 2) * (Y + 2);
                                        MatchCoordinates.Add(B);
                                        MatchCoordHorisont.Add(B);
                                    }
                                    TotalItems += MC1[idx].Length;
                                    if (MC1[idx].Length > MaxLen)
                                        MaxLen = MC1[idx].Length;
                                    //подсчитываем значение (смайл или цифра)
                                    string S = MC1[idx].Value[0].ToString();
                                    if (Values.ContainsKey(S))
                                        Values[S] = (int)Values[S] + MC1[idx].Length;
                                    else
                                        Values.Add(S, MC1[idx].Length);
                                }
                            }
                            if (MC0.Count <= 0 && MC1.Count <= 0) break;
                            //заполняем список координат
                            if (!FlagR)
                            {
                                FlagR = true;
                                for (int idx = 0; idx < MatchCoordinates.Count; idx++)
                                {
                                    int j = (Y + 1);
                                    int CoordCell = MatchCoordinates[idx];
                                    CoordCell -= CoordCell / (j + 1);
                                    Point NextCell = new Point(CoordCell / j, CoordCell % j);
                                    if (!CellList.Contains(NextCell)) CellList.Add(NextCell);
                                }
                            }
                            // Same test as in the first pass, but without the count checks; an
                            // empty list intersects nothing, so the outcome is the same.
                            if (MatchCoordHorisont.Intersect(First0).Count() > 0)
                            {
                                Intersection = true;
                                TotalItems--;
                            }
                            if (!Recursion) break;
                            //смещение для рекурсии
                            CalcOffset(Field, MatchCoordinates, ref S0, ref S1);
                        }
                        if (TotalItems > 0)
                        {
                            // End lies one step along x here, unlike the first pass.
                            Move NMove = new Move() { Start = new Point(x, y), End = new Point(x + 1, y), TotalItems = TotalItems, MaxLen = MaxLen, Values = Values, Intersection = Intersection, Cells = CellList };
                            ListMove.Add(NMove);
                        }
                        (Field[x + 1, y], Field[x, y]) = (Field[x, y], Field[x + 1, y]);
                    }
                }
            // Moves are ordered with all second-index swaps first and then all first-index swaps,
            // each pass in ascending x and then y.
            return ListMove;
        }
        /// <summary>
        /// Функция выбора лучшего хода на поле по определенному критерию
        /// <para>0.Наибольшее кол-во исчезающих элементов</para>
        /// <para>1.Наиболее длинная комбинация </para>
        /// <para>2.Указанный элемент</para>
        /// <para>3.Наличие пересечения линий</para>
        /// <para>4.Самый нижний ход</para>
        /// </summary>
        /// <returns></returns>
        public static Move? FindBestMove(List<Move> ListMove, int Criteria, char? Item = null)
        {
            // Returns null for an empty list, for criterion 2 without Item, and for criteria 2 and
            // 3 when no move qualifies. A criterion value outside 0 to 4 enters no branch and
            // returns the first move.
            int N = ListMove.Count;
            if (N == 0) return null;
            if (Criteria == 2 && Item == null)
            {
                Console.WriteLine("Параметр Item не задан");
                return null;
            }
            // Strict comparisons keep the earliest move on ties. FieldMove lists only moves with
            // TotalItems above 0, so starting valueRes at 0 lets the first move take the lead at
            // once.
            int indexRes = 0, valueRes = 0;
            //по наибольшему кол-ву элементов
            if (Criteria == 0)
            {
                for (int i = 0; i < N; i++)
                    if (ListMove[i].TotalItems > valueRes)
                    {
                        valueRes = ListMove[i].TotalItems;
                        indexRes = i;
                    }
            }
            //по наиболее длинной комбинации
            if (Criteria == 1)
            {
                // Ties on MaxLen go to the larger TotalItems; full ties keep the earlier move.
                int MaxLenRes = 0;
                for (int i = 0; i < N; i++)
                    if ((ListMove[i].MaxLen > MaxLenRes) || (ListMove[i].MaxLen == MaxLenRes && ListMove[i].TotalItems>valueRes))
                    {
                        valueRes = ListMove[i].TotalItems;
                        MaxLenRes = ListMove[i].MaxLen;
                        indexRes = i;
                    }
            }
            //по указанному элементу
            if (Criteria == 2)
            {
                // The value -1 means that no move containing Item has been seen yet.
                indexRes = -1;
                int ValueIndex = 0;
                for (int i = 0; i < N; i++)
                {
                    Hashtable HS = ListMove[i].Values;
                    // Item.ToString() gives the one-character key, and the Hashtable's comparer
                    // makes this lookup case-insensitive.
                    if (HS.ContainsKey(Item.ToString()))
                        if ((int)HS[Item.ToString()] > ValueIndex || ((int)HS[Item.ToString()] == ValueIndex && ListMove[i].TotalItems > valueRes))
                        {
                            valueRes = ListMove[i].TotalItems;
                            ValueIndex = (int)HS[Item.ToString()];
                            indexRes = i;
                        }
                }
                if (indexRes == -1) return null;
            }
            //по наличию пересечения
            if (Criteria == 3)
            {
                // Only moves with Intersection set are considered; among them the largest
                // TotalItems wins.
                indexRes = -1;
                for (int i = 0; i < N; i++)
                    if (ListMove[i].Intersection && ListMove[i].TotalItems > valueRes)
                    {
                        valueRes = ListMove[i].TotalItems;
                        indexRes = i;
                    }
                if (indexRes == -1) return null;
            }
            //по нижнему перемещению
            if (Criteria == 4)
            {
                // A larger Y is lower on the field, because falling pieces move toward higher y
                // and FieldShowConsole prints y as rows. Either cell of a move can raise the
                // level, and the move that raised it last is the result.
                int DownLevel = 0;
                // Example: move A from (0,2) to (0,3) with 3 items, then move B from (1,3) to
                // (2,3) with 4 items. A raises the level to 2 and then to 3. B's Start.Y equals 3
                // and 4 > 3, so B is returned.
                for (int i = 0; i < N; i++)
                {
                    if (ListMove[i].Start.Y > DownLevel || (ListMove[i].Start.Y == DownLevel && ListMove[i].TotalItems > valueRes))
                    {
                        valueRes = ListMove[i].TotalItems;
                        DownLevel = ListMove[i].Start.Y;
                        indexRes = i;
                    }
                    if (ListMove[i].End.Y > DownLevel || (ListMove[i].End.Y == DownLevel && ListMove[i].TotalItems > valueRes))
                    {
                        valueRes = ListMove[i].TotalItems;
                        DownLevel = ListMove[i].End.Y;
                        indexRes = i;
                    }
                }
            }
            return ListMove[indexRes];
        }
        /// <summary>
        /// Функция пересчета после прохождения каскадных исчезновений (рекурсия)
        /// </summary>
        /// <param name="Field"></param>
        /// <param name="PositionH"></param>
        /// <param name="Result0"></param>
        /// <param name="Result1"></param>
        private static void CalcOffset(char[,] Field, List<int> PositionH, ref string Result0, ref string Result1)
        {
            // Marks the cleared cells as '!' in S0, rebuilds a field from that string, lets
            // OffsetItems move the gaps along each x line, and regenerates both strings. Field is
            // used only for its bounds.
            int N = PositionH.Count;
            StringBuilder SB = new StringBuilder(Result0);
            for (int i = 0; i < N; i++)
                SB[PositionH[i]] = '!';
            // Removing the separators leaves index x*B + y, where B is the number of y values.
            Result0 = SB.ToString().Replace(" ", "");
            int A = Field.GetUpperBound(0) + 1;
            int B = Field.GetUpperBound(1) + 1;
            char[,] NewField = new char[A, B];
            for (int y = 0; y < B; y++)
                for (int x = 0; x < A; x++)
                    NewField[x, y] = Result0[x * B + y];
            // FieldToString restores the separators, so the PositionH indices line up with the
            // string again.
            SB = new StringBuilder(FieldToString(NewField, 0));
            for (int i = 0; i < N; i++)
                SB[PositionH[i]] = '!';
            // OffsetItems splits the string into chunks of B characters, one per x, and moves the
            // '!' cells to the low-y end of each star-free stretch.
            string StrNew = OffsetItems(SB.ToString(), B).Replace(" ", "");
            for (int x = 0; x < A; x++)
                for (int y = 0; y < B; y++)
                    NewField[x, y] = StrNew[x * B + y];
            // The resulting S1 is rebuilt from the same shifted field, so both strings stay
            // consistent.
            Result0 = FieldToString(NewField, 0);
            Result1 = FieldToString(NewField, 1);
        }

        /// <summary>
        /// Функция смещения исчезнувших элементов (пустот)
        /// </summary>
        /// <param name="Str"></param>
        /// <param name="Len"></param>
        /// <returns></returns>
        private static string OffsetItems(string Str, int Len)
        {
            // Each line of Len characters is handled on its own. Inside each stretch between '*'
            // blocks, the '!' cells go to the front and the other characters follow in their
            // original order, while '*' blocks stay in place. Example with Len 7: 'ab!c*d!'
            // becomes '!abc*!d' and is returned as '?abc*?d '.
            string Result = "";
            MatchCollection MC0 = Regex.Matches(Str.Replace(" ", ""), ".{" + Len.ToString() + "}");
            if (MC0.Count > 0)
            {
                foreach (Match Match0 in MC0)
                {
                    string StringFromGroup = Match0.Value;
                    // Every string starts with either a star or a non-star character, so each pass
                    // removes at least one character and the loop ends.
                    while (StringFromGroup.Length > 0)
                    {
                        Match IsNotStar = Regex.Match(StringFromGroup, @"^[^*]+");
                        if (IsNotStar.Success)
                        {
                            StringFromGroup = StringFromGroup.Remove(0, IsNotStar.Length);
                            int N = Regex.Matches(IsNotStar.Value, @"\!").Count;      //кол-во спец.символов в строке
                            for (int i = 0; i < N; i++)                             //добавляем спец.символы в начало строки
                                Result += "!";
                            // '?' cells left from an earlier round count as ordinary characters
                            // here and keep their relative order.
                            MatchCollection MC1 = Regex.Matches(IsNotStar.Value, "[^!]");     //строка без спец.символов
                            if (MC1.Count>0) 
                            { 
                                foreach(Match Match1 in MC1)
                                    Result += Match1.Value;                                 //добавляем обычные значения в конец строки
                            }
                        }
                        Match IsStar = Regex.Match(StringFromGroup, @"^[*]+"); 
                        if (IsStar.Success)
                        {
                            Result += IsStar.Value;                             //добавляем звездочки
                            StringFromGroup = StringFromGroup.Remove(0, IsStar.Length);
                        }
                    }
                    // A space after every line reproduces FieldToString's layout.
                    Result += " ";
                }
            }
            // Turning '!' into '?' makes the cleared cells empty for later rounds, since the match
            // regex never accepts '?'.
            return Result.Replace("!","?");
        }

        /// <summary>
        /// Функция преобразования одной массива игрового поля в прямоугольную строку (разделение линий идет пробелом в конце)
        /// </summary>
        /// <param name="Field"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        private static string FieldToString(char[,] Field, int direction)
        {
            // Direction 0 writes one line per x with its y values; any other value writes one line
            // per y. Each line ends in a space, so a field with 2 x values and 3 y values gives
            // 2*(3+1) = 8 characters for direction 0 and 3*(2+1) = 9 otherwise.
            string Result = "";
            int MaxX = Field.GetUpperBound(0) + 1, MaxY = Field.GetUpperBound(1) + 1;
            if (direction == 0)
            {
                for (int x = 0; x < MaxX; x++)
                {
                    for (int y = 0; y < MaxY; y++)
                        Result += Field[x, y].ToString();
                    Result += " ";
                }
            }
            else
            {
                for (int y = 0; y < MaxY; y++)
                {
                    for (int x = 0; x < MaxX; x++)
                        Result += Field[x, y].ToString();
                    Result += " ";
                }
            }
            return Result;
        }
        public static string FieldShowConsole(char[,] Field)
        {
            // Prints y as rows and x as columns, ending each row with CRLF instead of the space
            // used by FieldToString.
            string Result = "";
            int MaxY = Field.GetUpperBound(1) + 1, MaxX = Field.GetUpperBound(0) + 1;
            for (int y = 0; y < MaxY; y++)
            {
                for (int x = 0; x < MaxX; x++)
                    Result += Field[x, y].ToString();
                Result += "\r\n";
            }
            return Result;
        }
    }
}
