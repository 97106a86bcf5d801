/*
 * Tests of the Imaging helpers on bitmaps built in memory: Filled makes a bitmap of one colour and
 * Fill paints a rectangle onto it. Each test first checks a result on a picture whose answer can
 * be counted by hand. It then checks the null or -1 returns for bad input: a 24-bit pixel format,
 * a null bitmap, sizes that do not fit, or a value out of range. The last test reads a real form
 * back from the screen.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using Xunit;

namespace Vernost.Tests
{
    public class ImagingTests
    {
        /// <summary>
        /// The format defaults to 32 bpp ARGB; the tests pass 24 bpp RGB to get the format that the
        /// helpers reject.
        /// </summary>
        static Bitmap Filled(int Width, int Height, Color Color, PixelFormat Format = PixelFormat.Format32bppArgb)
        {
            var Image = new Bitmap(Width, Height, Format);
            using (var g = Graphics.FromImage(Image))
                g.Clear(Color);
            return Image;
        }

        static void Fill(Bitmap Image, Rectangle Area, Color Color)
        {
            using (var g = Graphics.FromImage(Image))
            using (var Brush = new SolidBrush(Color))
                g.FillRectangle(Brush, Area);
        }

        [Fact]
        public void SumColorCountsPixelsWithinDeviation()
        {
            var Image = Filled(10, 10, Color.FromArgb(200, 100, 50));
            // Five pixels differ by 5 in each channel; the next line makes three pixels differ by
            // 20 in red.
            Fill(Image, new Rectangle(0, 0, 5, 1), Color.FromArgb(205, 95, 55));
            Fill(Image, new Rectangle(0, 1, 3, 1), Color.FromArgb(220, 100, 50));
            // The last argument is the allowed deviation. With 10, the ±5 pixels count, giving 97
            // = 100 − 3. With 0, only exact pixels count, giving 92 = 100 − 5 − 3.
            Assert.Equal(97, Imaging.SumColor(Color.FromArgb(200, 100, 50), Image, 0, 10));
            Assert.Equal(92, Imaging.SumColor(Color.FromArgb(200, 100, 50), Image, 0, 0));
            Assert.Equal(20, Imaging.SumColor(Color.FromArgb(200, 100, 50), Image, 20, 10));
            // A deviation of 256 is past the byte range and gives -1.
            Assert.Equal(-1, Imaging.SumColor(Color.Red, Image, 0, 256));
            Assert.Equal(-1, Imaging.SumColor(Color.Red, Filled(4, 4, Color.Red, PixelFormat.Format24bppRgb), 0, 0));
        }

        [Fact]
        public void FindImageSkipsTheBackgroundColourAndAcceptsOneBitmapTwice()
        {
            // Образец: оранжевая рамка (фон) вокруг красного квадрата с синей точкой.
            Color Orange = Color.FromArgb(255, 128, 0);
            // The 6 × 6 sample has an orange border around a red 4 × 4 block at (1, 1), with blue
            // at (2, 3). On Big, red at (21, 11) and blue at (22, 13) are the same block shifted
            // by (20, 10).
            var Small = Filled(6, 6, Orange);
            Fill(Small, new Rectangle(1, 1, 4, 4), Color.Red);
            Fill(Small, new Rectangle(2, 3, 1, 1), Color.Blue);
            var Big = Filled(60, 40, Color.White);
            Fill(Big, new Rectangle(21, 11, 4, 4), Color.Red);
            Fill(Big, new Rectangle(22, 13, 1, 1), Color.Blue);
            // Packs R in the low byte, then G, then B.
            int FonColor = Orange.R | Orange.G << 8 | Orange.B << 16;

            // With orange as the background, only the red and blue pixels must match, so the
            // sample is found at (20, 10) with accuracy 100.
            var Found = Imaging.FindImage(Small, Big, 0, 100, 0, 0, FonColor);
            Assert.Equal(new Point(20, 10), Found.Single().Location);
            Assert.Equal(100, Found.Single().Accuracy);
            // With -1, the orange border must match Big's white as well, so nothing is found.
            Assert.Empty(Imaging.FindImage(Small, Big, 0, 100, 0, 0, -1));
            // The same Bitmap object is passed as both sample and picture, and it is found once at
            // the origin.
            Assert.Equal(Point.Empty, Imaging.FindImage(Small, Small, 0, 100, 0, 0, -1).Single().Location);

            // A sample larger than the picture gives null, and so do the other bad inputs below.
            Assert.Null(Imaging.FindImage(Big, Small, 0, 100, 0, 0, -1));
            Assert.Null(Imaging.FindImage(Small, Big, 0, 0, 0, 0, -1));
            Assert.Null(Imaging.FindImage(Small, Big, 0, 100, 300, 0, -1));
            Assert.Null(Imaging.FindImage(Filled(2, 2, Color.Red, PixelFormat.Format24bppRgb), Big, 0, 100, 0, 0, -1));
        }

        [Fact]
        public void FindHeapColorReturnsTheCentreOfEachHeap()
        {
            Color Heap = Color.FromArgb(200, 50, 50);
            var Image = Filled(100, 50, Color.Black);
            // Two 6 × 6 blocks of 36 points each. The second differs from Heap by 10, 10 and −10
            // per channel, within the deviation of 10.
            Fill(Image, new Rectangle(10, 10, 6, 6), Heap);
            Fill(Image, new Rectangle(60, 20, 6, 6), Color.FromArgb(210, 60, 40));
            var Colors = new List<Color> { Heap };
            var Min = new List<int> { 10 };

            var Found = Imaging.FindHeapColor(Image, Colors, Min, 10, 1, new Size(10, 10), new Size(20, 20), 0, 0, 0);
            // Each expected point is two pixels in from its block's top-left corner.
            Assert.Equal(new[] { new Point(12, 12), new Point(62, 22) }, Found);
            Assert.Single(Imaging.FindHeapColor(Image, Colors, Min, 10, 1, new Size(10, 10), new Size(20, 20), 0, 0, 1));
            // Порог числа точек: в окне объекта не больше 36 точек цвета.
            Assert.Empty(Imaging.FindHeapColor(Image, Colors, Min, 10, 1, new Size(10, 10), new Size(20, 20), 37, 0, 0));
            Assert.Empty(Imaging.FindHeapColor(Image, Colors, new List<int> { 37 }, 10, 1, new Size(10, 10), new Size(20, 20), 0, 0, 0));
            // Порог считает только цвета, набравшие свой минимум, а не первые по списку.
            Assert.Equal(Found, Imaging.FindHeapColor(Image, new List<Color> { Color.Lime, Heap }, new List<int> { 10, 10 }, 10, 1, new Size(10, 10), new Size(20, 20), 20, 0, 0));

            Assert.Null(Imaging.FindHeapColor(null, Colors, Min, 10, 1, new Size(10, 10), new Size(20, 20), 0, 0, 0));
            // An empty minimum list, with one colour, gives null.
            Assert.Null(Imaging.FindHeapColor(Image, Colors, new List<int>(), 10, 1, new Size(10, 10), new Size(20, 20), 0, 0, 0));
            Assert.Null(Imaging.FindHeapColor(Image, Colors, Min, 10, 2, new Size(10, 10), new Size(20, 20), 0, 0, 0));
            // A 200-wide size does not fit the 100-wide image; the next line's height of 200 does
            // not fit the image's 50.
            Assert.Null(Imaging.FindHeapColor(Image, Colors, Min, 10, 1, new Size(200, 10), new Size(20, 20), 0, 0, 0));
            Assert.Null(Imaging.FindHeapColor(Image, Colors, Min, 10, 1, new Size(10, 10), new Size(20, 200), 0, 0, 0));
        }

        [Fact]
        public void FindDynamicAreasFindsTheChangedArea()
        {
            var First = Filled(40, 40, Color.Gray);
            var Second = Filled(40, 40, Color.Gray);
            // The only change is a green 10 × 10 block, aligned with the 10 × 10 grid, so exactly
            // that rectangle is returned.
            Fill(Second, new Rectangle(20, 20, 10, 10), Color.Green);
            Assert.Equal(new[] { new Rectangle(20, 20, 10, 10) }, Imaging.FindDynamicAreas(First, Second, new Size(10, 10), 0, 90, 0));
            Assert.Empty(Imaging.FindDynamicAreas(First, First, new Size(10, 10), 0, 90, 0));

            Assert.Null(Imaging.FindDynamicAreas(null, Second, new Size(10, 10), 0, 90, 0));
            Assert.Null(Imaging.FindDynamicAreas(First, null, new Size(10, 10), 0, 90, 0));
            // Bitmaps of different sizes, a zero-width area or an area wider than the 40 px image
            // give null.
            Assert.Null(Imaging.FindDynamicAreas(First, Filled(40, 30, Color.Gray), new Size(10, 10), 0, 90, 0));
            Assert.Null(Imaging.FindDynamicAreas(First, Second, new Size(0, 10), 0, 90, 0));
            Assert.Null(Imaging.FindDynamicAreas(First, Second, new Size(50, 10), 0, 90, 0));
        }

        [Fact]
        public void GetImageOfScreenAreaCopiesAShownForm()
        {
            Color Back = Color.FromArgb(10, 200, 30);
            // The form spans (200, 200) to (300, 280), so the 20 × 20 capture at (210, 210) lies
            // inside it.
            var Form = PaintedForm.Show(new Rectangle(200, 200, 100, 80), g => g.Clear(Back));
            try
            {
                Bitmap Image = null;
                // Image is assigned inside the condition so its size can be checked afterwards.
                // All 400 pixels must be within 2 of the fill colour, and WaitFor retries until
                // the form is on screen.
                Assert.True(Ui.WaitFor(() => Imaging.SumColor(Back, Image = Imaging.GetImage(IntPtr.Zero, new Rectangle(210, 210, 20, 20)), 0, 2) == 400));
                Assert.Equal(new Size(20, 20), Image.Size);
            }
            finally
            {
                // Closes the form even when an assertion fails, so later tests do not capture it.
                Ini.Close(Form);
            }
        }
    }
}
