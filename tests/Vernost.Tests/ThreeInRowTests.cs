/*
 * Tests of ThreeInRow. FieldMove lists each swap that makes a line, with its cells and counts.
 * FindBestMove picks one move by a numbered criterion and an optional letter. Grid turns text rows
 * into a field indexed [x, y]. Move builds expected moves by hand, with Values counting removed
 * items per letter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Xunit;

namespace Vernost.Tests
{
    public class ThreeInRowTests
    {
        /// <summary>Поле из строк: строка — y, символ — x.</summary>
        static char[,] Grid(params string[] Rows)
        {
            // The width comes from the first row, and every row is read to that length.
            var Field = new char[Rows[0].Length, Rows.Length];
            for (int y = 0; y < Rows.Length; y++)
                for (int x = 0; x < Rows[0].Length; x++)
                    Field[x, y] = Rows[y][x];
            return Field;
        }

        /// <summary>
        /// Single requires exactly one move with this start and this end, so the order of the two
        /// cells matters.
        /// </summary>
        static ThreeInRow.Move Find(List<ThreeInRow.Move> Moves, int x1, int y1, int x2, int y2) =>
            Moves.Single(m => m.Start == new Point(x1, y1) && m.End == new Point(x2, y2));

        [Fact]
        public void FieldMoveListsSwapsThatMakeLinesAndRestoresTheField()
        {
            // Swapping (1, 1) 'c' with (1, 2) 'a' makes row 1 "aaa". Swapping (0, 2) 'b' with (1,
            // 2) 'a' makes column 0 "a, a, a". No other swap makes a line.
            char[,] Field = Grid("abc", "aca", "bab");
            var Moves = ThreeInRow.FieldMove(Field, false);
            Assert.Equal(2, Moves.Count);
            Assert.Equal(new[] { new Point(0, 1), new Point(1, 1), new Point(2, 1) }, Find(Moves, 1, 1, 1, 2).Cells);
            Assert.Equal(new[] { new Point(0, 0), new Point(0, 1), new Point(0, 2) }, Find(Moves, 0, 2, 1, 2).Cells);
            // The field must be the same after FieldMove has tried every swap.
            Assert.Equal(Grid("abc", "aca", "bab"), Field);
            // '*' не меняется местами и не входит в линии.
            Assert.Empty(ThreeInRow.FieldMove(Grid("a*c", "*ca", "bab"), false));
            // Линии, пересекающиеся в одной ячейке, считают её один раз.
            var Cross = Find(ThreeInRow.FieldMove(Grid("cac", "cac", "aba", "dad"), false), 1, 2, 1, 3);
            Assert.True(Cross.Intersection);
            Assert.Equal(5, Cross.TotalItems);
            Assert.Equal(3, Cross.MaxLen);
        }

        [Fact]
        public void FieldMoveCountsCascadesOnlyWithRecursion()
        {
            // Swapping (2, 2) 'a' with (2, 3) 'b' turns row 3 into "aaab", which removes three
            // 'a'. Columns 0..2 then fall, so row 3 becomes "cbbb" and three 'b' go too, for a
            // total of 6.
            char[,] Field = Grid("cdcd", "dcdc", "cbad", "aabb");
            var Single = Find(ThreeInRow.FieldMove(Field, false), 2, 2, 2, 3);
            var Cascade = Find(ThreeInRow.FieldMove(Field, true), 2, 2, 2, 3);
            Assert.Equal(3, Single.TotalItems);
            Assert.Equal(6, Cascade.TotalItems);
            Assert.Equal(3, (int)Cascade.Values["b"]);
            Assert.False(Single.Values.ContainsKey("b"));
            // Ячейки — только первого прохода.
            Assert.Equal(new[] { new Point(0, 3), new Point(1, 3), new Point(2, 3) }, Cascade.Cells);
        }

        static ThreeInRow.Move Move(int x1, int y1, int x2, int y2, int Total, int MaxLen, bool Intersection, params (string, int)[] Values)
        {
            // The comparer ignores case, so a lookup of "C" finds "c", as the 'C' case below
            // needs.
            var Table = new Hashtable(StringComparer.Create(CultureInfo.CurrentCulture, true));
            foreach (var (Key, Count) in Values)
                Table.Add(Key, Count);
            return new ThreeInRow.Move { Start = new Point(x1, y1), End = new Point(x2, y2), TotalItems = Total, MaxLen = MaxLen, Intersection = Intersection, Values = Table };
        }

        /// <summary>
        /// Four moves with different winners: the most items at index 1 (6), the longest line at
        /// index 2 (4), the most 'a' and the only intersection at index 0, and the lowest at index
        /// 3 (rows 6–7).
        /// </summary>
        static readonly List<ThreeInRow.Move> Moves = new List<ThreeInRow.Move>
        {
            Move(0, 0, 0, 1, 5, 3, true, ("a", 5)),
            Move(1, 0, 2, 0, 6, 3, false, ("b", 6)),
            Move(2, 2, 2, 3, 4, 4, false, ("a", 2), ("b", 2)),
            Move(3, 6, 3, 7, 3, 3, false, ("c", 3)),
        };

        [Theory]
        [InlineData(0, null, 1)]   // больше всего элементов
        [InlineData(1, null, 2)]   // самая длинная линия
        [InlineData(2, 'a', 0)]    // больше всего элементов 'a'
        [InlineData(2, 'C', 3)]    // без учёта регистра
        [InlineData(2, 'z', -1)]
        [InlineData(2, null, -1)]  // элемент не задан
        [InlineData(3, null, 0)]   // только ход с пересечением
        [InlineData(4, null, 3)]   // самый нижний
        [InlineData(9, null, 0)]   // неизвестный критерий — первый ход
        public void FindBestMoveFollowsTheCriterion(int Criteria, char? Item, int Expected)
        {
            var Best = ThreeInRow.FindBestMove(Moves, Criteria, Item);
            if (Expected < 0)
                Assert.Null(Best);
            else
                Assert.Equal(Moves[Expected].Start, Best.Value.Start);
            // An empty list gives null for every criterion and letter.
            Assert.Null(ThreeInRow.FindBestMove(new List<ThreeInRow.Move>(), Criteria, Item));
        }

        [Fact]
        public void LowestMoveIsFoundByItsStartCellToo()
        {
            // A vertical move reaching only row 1 against a horizontal one on row 5; the second
            // call argument 4 is the lowest-move criterion.
            var Pair = new List<ThreeInRow.Move> { Move(0, 0, 0, 1, 3, 3, false), Move(0, 5, 1, 5, 3, 3, false) };
            Assert.Equal(new Point(0, 5), ThreeInRow.FindBestMove(Pair, 4).Value.Start);
        }
    }
}
