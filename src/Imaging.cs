/*
 * Captures a window or screen area into a bitmap and scans 32-bit pixel data for colour counts,
 * template matches, colour clusters and changed areas. Each analysis method locks its bitmap,
 * copies the pixels into a byte array, unlocks it at once and then works only on the copy. In that
 * copy each pixel is four bytes in blue, green, red, alpha order, at byte index pixel*4. The
 * methods share no state, so captures from GetImage can be passed to any of them in any order. Bad
 * arguments print a Console message and return null, or -1 for SumColor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Vernost
{
    /// <summary>
    /// Holds only static methods and nested helper types, so it is used without creating an
    /// instance.
    /// </summary>
    internal class Imaging
    {
        /// <summary>
        /// Возвращает изображение окна приложения hWnd
        /// </summary>
        public static Bitmap GetImage(IntPtr hWnd)
        {
            // Returns null if the window's device context can't be obtained; otherwise the caller
            // owns and must dispose the returned bitmap.
            Bitmap MyBitmapRes;
            Graphics MyGraphics;
            IntPtr WindowHDC = WinApi.GetDC(hWnd);
            if (WindowHDC == IntPtr.Zero)
                return null;
            // создаем контекст отрисовки
            using (Graphics Graph = Graphics.FromHdc(WindowHDC))
            {
                //создаем графическую область
                MyBitmapRes = new Bitmap((int)Graph.VisibleClipBounds.Width, (int)Graph.VisibleClipBounds.Height);
                //создаем графику
                MyGraphics = Graphics.FromImage(MyBitmapRes);
                //получаем дескриптор графики
                IntPtr MyHDC = MyGraphics.GetHdc();
                //захватываем графику вызывая перегружаемую API функцию
                WinApi.PrintWindow(hWnd, MyHDC, 0x3);
                //освобождаем объекты
                MyGraphics.ReleaseHdc(MyHDC);
                // The DC from GetDC is released here, after the window has been printed into the
                // bitmap's own DC, which was released just before.
                WinApi.ReleaseDC(hWnd, WindowHDC);
            }
            MyGraphics.Dispose();
            return MyBitmapRes;
        }

        /// <summary>
        /// With a zero handle this copies the given screen rectangle directly. Otherwise it
        /// captures the whole window and crops it, so the rectangle is then in window coordinates
        /// and must lie inside the captured area.
        /// </summary>
        public static Bitmap GetImage(IntPtr hWnd, Rectangle rectangle)
        {
            
            if (hWnd == IntPtr.Zero)
            {
                Bitmap bitmap = new Bitmap(rectangle.Width, rectangle.Height, PixelFormat.Format32bppArgb);
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    // Screen pixels are copied from rectangle.Location into the bitmap starting at
                    // its own origin.
                    g.CopyFromScreen(rectangle.Location, Point.Empty, rectangle.Size);
                }
                return bitmap;
            }

            Bitmap Result;
            Graphics Output;
            IntPtr WindowHDC = WinApi.GetDC(hWnd);
            if (WindowHDC == IntPtr.Zero)
                return null;
            using (Graphics Graph = Graphics.FromHdc(WindowHDC))
            {
                // The full window is captured first in 32bppArgb, so the crop below keeps the
                // 4-byte pixel layout that the analysis methods need.
                Result = new Bitmap((int)Graph.VisibleClipBounds.Width, (int)Graph.VisibleClipBounds.Height, PixelFormat.Format32bppArgb);
                Output = Graphics.FromImage(Result);
                IntPtr MyHDC = Output.GetHdc();
                WinApi.PrintWindow(hWnd, MyHDC, 0x3);

                Output.ReleaseHdc(MyHDC);
                WinApi.ReleaseDC(hWnd, WindowHDC);
            }
            Output.Dispose();
            // Cropping makes a separate bitmap, so the full capture can be disposed straight away.
            Bitmap Out = Result.Clone(rectangle, PixelFormat.Format32bppArgb);
            Result.Dispose();
            return Out;
        }

        /// <summary>
        /// Поиск пикселей указанного цвета
        /// </summary>
        /// <param name="SearchColor">Искомый цвет</param>
        /// <param name="Big">Изображение В КОТОРОМ ищут (Bitmap)</param>
        /// <param name="Count">Максимальное количество объектов (0 - ограничения нет)</param>
        /// <param name="Deviation">Вариации цвета</param>
        /// <returns>Количество пикселей заданного цвета</returns>
        public static int SumColor(Color SearchColor, Bitmap Big, int Count, int Deviation)
        {
            // Only 32-bit formats are accepted because the scan below reads exactly four bytes per
            // pixel.
            if (Big.PixelFormat != PixelFormat.Format32bppRgb && Big.PixelFormat != PixelFormat.Format32bppArgb)
            {
                Console.WriteLine("Изображение, на котором искать, должно быть 32 бита");
                return -1;
            }
            // Deviation is the allowed difference on each channel, in byte units.
            if (Deviation < 0 || Deviation > 255)
            {
                Console.WriteLine("Deviation должно быть от 0 до 255");
                return -1;
            }

            Rectangle BigRectangle = new Rectangle(0, 0, Big.Width, Big.Height);
            System.Drawing.Imaging.BitmapData dataBig = Big.LockBits(BigRectangle, System.Drawing.Imaging.ImageLockMode.ReadWrite, Big.PixelFormat);

            IntPtr BigPointer = dataBig.Scan0;
            // For 32-bit formats the stride equals Width*4, so the copy holds exactly Width*Height
            // pixels with no row padding.
            int a = Math.Abs(dataBig.Stride) * Big.Height;
            byte[] bytesBig = new byte[a];
            Marshal.Copy(BigPointer, bytesBig, 0, a);

            Big.UnlockBits(dataBig);

            int J = Big.Width * Big.Height;

            byte mR = SearchColor.R;
            byte mG = SearchColor.G;
            byte mB = SearchColor.B;
            int Color_Count = 0;

            // A pixel counts when each of R, G and B lies within Deviation of the search colour,
            // bounds included. For example, colour (200,100,50) with Deviation 10 accepts R
            // 190–210, G 90–110 and B 40–60.
            for (int i = 0; i < J; i++)
                if ((((mR - Deviation <= bytesBig[(i * 4) + 2]) && (mR + Deviation >= bytesBig[(i * 4) + 2])) && ((mG - Deviation <= bytesBig[(i * 4) + 1]) && (mG + Deviation >= bytesBig[(i * 4) + 1])) && ((mB - Deviation <= bytesBig[(i * 4)]) && (mB + Deviation >= bytesBig[(i * 4)]))))
                {
                    Color_Count++;
                    // With a nonzero Count the scan stops once Count matches are reached, so the
                    // result is never more than Count.
                    if ((Count != 0) && (Color_Count == Count))
                        break;
                }

            
            return Color_Count;
        }
        /// <summary>
        /// Поиск искомого изображения на большем изображении (метод оптимизирован)
        /// </summary>
        /// <param name="Small">Искомое изображение</param>
        /// <param name="Big">Изображение В КОТОРОМ ищут</param>
        /// <param name="CountImage">Максимальное количество объектов (0 - ограничения нет)</param>
        /// <param name="Accuracy">Процент точности</param>
        /// <param name="CountAttempts">На количество точек распространяется контроль. Если 0, то все точки (медленно), иначе проверяется существование изображение из такого количества точек.</param>
        /// <param name="FonColor">Считать указанный цвет фоном, по умолчанию считать фоном нет (FonColor = -1)</param>
        /// <returns>Координаты верхнего левого угла найденного изображение в main_window</returns>
        public static List<Coordinates> FindImage(Bitmap Small, Bitmap Big, int CountImage, int Accuracy, int Deviation, int CountAttempts, int FonColor)
        {
            // Each result holds the template's top-left corner in Big, the first matched pixel and
            // the rounded percentage of matched pixels.
            List<Coordinates> FullList = new List<Coordinates>();

            if (Small.PixelFormat != PixelFormat.Format32bppRgb && Small.PixelFormat != PixelFormat.Format32bppArgb)
            {
                Console.WriteLine("Искомое изображение должно быть 32 бита");
                return null;
            }
            if (Big.PixelFormat != PixelFormat.Format32bppRgb && Big.PixelFormat != PixelFormat.Format32bppArgb)
            {
                Console.WriteLine("Изображение, на котором искать, должно быть 32 бита");
                return null;
            }
            // The template must fit inside Big in both dimensions, or no placement is possible.
            if (Big.Width < Small.Width || Big.Height < Small.Height)
            {
                Console.WriteLine("Изображение, на котором искать, меньше искомого");
                return null;
            }
            // Accuracy is the percentage of non-background template pixels that must match; 0 is
            // rejected.
            if (Accuracy <= 0 || Accuracy > 100)
            {
                Console.WriteLine("Accuracy должно быть от 0 до 100");
                return null;
            }
            if (Deviation < 0 || Deviation > 255)
            {
                Console.WriteLine("Deviation должно быть от 0 до 255");
                return null;
            }

            Rectangle SmallRectangle = new Rectangle(0, 0, Small.Width, Small.Height);
            Rectangle BigRectangle = new Rectangle(0, 0, Big.Width, Big.Height);
            // Small is copied and unlocked before Big is locked, so Small and Big may be the same
            // bitmap.
            System.Drawing.Imaging.BitmapData dataSmall = Small.LockBits(SmallRectangle, System.Drawing.Imaging.ImageLockMode.ReadWrite, Small.PixelFormat);
            IntPtr SmallPointer = dataSmall.Scan0;
            int a = Math.Abs(dataSmall.Stride) * Small.Height;
            byte[] bytesSmall = new byte[a];
            Marshal.Copy(SmallPointer, bytesSmall, 0, a);
            Small.UnlockBits(dataSmall);

            System.Drawing.Imaging.BitmapData dataBig = Big.LockBits(BigRectangle, System.Drawing.Imaging.ImageLockMode.ReadWrite, Big.PixelFormat);
            IntPtr BigPointer = dataBig.Scan0;
            int c = Math.Abs(dataBig.Stride) * Big.Height;
            byte[] bytesBig = new byte[c];
            Marshal.Copy(BigPointer, bytesBig, 0, c);     
            Big.UnlockBits(dataBig);

            int J = Big.Width * Big.Height;
            int S = Small.Width * Small.Height;
            int SW = Small.Width;
            int SH = Small.Height;
            int BW = Big.Width;

            int count_Small = 0;
            // FonColor packs R in the low byte, G in the next and B in bits 16–23. Template pixels
            // of exactly this colour are counted so they can be left out of the required match
            // count.
            if (FonColor > -1)
            {
                for (int i = 0; i < S; i++)
                {
                    if (bytesSmall[(i * 4) + 2] == (FonColor & (0x0000FF)) && bytesSmall[(i * 4) + 1] == (((FonColor & (0x00FF00)) >> 8)) && bytesSmall[(i * 4)] == (FonColor >> 16))
                        count_Small++;
                }
            }
            // This is the number of matching pixels needed. For example, a 10x10 template with 20
            // background pixels and Accuracy 90 gives (100 - 20) * 90 / 100 = 72.
            int accept_count = ((SW * SH) - count_Small) * Accuracy / 100;

            
            List<OffSet> zero_point = new List<OffSet>();
            List<OffSet> list_point = new List<OffSet>();
            float K = 1;
            for (int i = 0; i < S; i++)
            {
                if (FonColor > -1)
                {
                    if (bytesSmall[(i * 4) + 2] == (FonColor & (0x0000FF)) && bytesSmall[(i * 4) + 1] == (((FonColor & (0x00FF00)) >> 8)) && bytesSmall[(i * 4)] == (FonColor >> 16))
                        continue;
                }
                // Delta is where template pixel i falls in Big's linear pixel index, relative to
                // the match's top-left corner. For example, with SW = 10 and BW = 100, i = 23
                // gives 3 + 2*100 = 203.
                zero_point.Add(new OffSet(((i % SW) + ((i / SW) * BW)), i));
            }
            // When CountAttempts is 0 or larger than the number of non-background pixels, every
            // such pixel is used as an anchor.
            if (CountAttempts == 0 || CountAttempts > zero_point.Count)
            {
                for (int i = 0; i < zero_point.Count; i++)
                    list_point.Add(new OffSet(zero_point[i].Delta, zero_point[i].index));
            }
            else
            {
                // Otherwise anchors are taken evenly with step K. For example, 80 pixels and
                // CountAttempts 3 give K = 20 and anchors at 20, 40 and 60.
                K = (float)zero_point.Count / (CountAttempts + 1);
                for (float i = K; i < zero_point.Count; i += K)
                    list_point.Add(new OffSet(zero_point[(int)i].Delta, zero_point[(int)i].index));
            }
            zero_point.Clear();

            int g = list_point.Count;
            for (int k = 0; k < g; k++)
            {
                // This applies only when every pixel is an anchor. Once fewer than accept_count
                // non-background pixels remain from anchor k on, a placement that could still
                // qualify must match one of the earlier anchors, and it was already tried through
                // that anchor.
                if (K == 1)
                    if (S - k - count_Small < accept_count)
                        break;
                int b1 = list_point[k].index;
                // Every pixel of Big matching the anchor pixel proposes a placement whose top-left
                // linear index is l - Delta.
                for (int l = 0; l < J; l++)
                {
                    int Delta = list_point[k].Delta;
                    if (((bytesSmall[(b1 * 4) + 2] - Deviation <= bytesBig[(l * 4) + 2]) && (bytesSmall[(b1 * 4) + 2] + Deviation >= bytesBig[(l * 4) + 2]) && (bytesSmall[(b1 * 4) + 1] - Deviation <= bytesBig[(l * 4) + 1]) && (bytesSmall[(b1 * 4) + 1] + Deviation >= bytesBig[(l * 4) + 1]) && (bytesSmall[(b1 * 4)] - Deviation <= bytesBig[(l * 4)]) && (bytesSmall[(b1 * 4)] + Deviation >= bytesBig[(l * 4)])))
                    {
                        int Find1Pixel = 0;
                        bool bool_Find1Pixel = true;
                        int count_accept = 0;
                        // All template pixels are then compared for that placement, skipping
                        // pixels of the background colour.
                        for (int i = 0; i < S; i++)
                        {
                            if (FonColor > -1)
                            {
                                if ((bytesSmall[(i * 4) + 2] + (bytesSmall[(i * 4) + 1] << 8) + (bytesSmall[(i * 4)] << 16)) == FonColor)
                                    continue;
                            }
                            // The loop stops early once the pixels left, even if all matched,
                            // could no longer reach accept_count.
                            if ((S - i) + count_accept < accept_count)
                                break;
                            else
                            {
                                // j is the Big pixel under template pixel i for this placement.
                                // Near the left or right edge the linear index wraps onto the
                                // adjacent row, and the check below only keeps it inside the
                                // array.
                                int j = ((i / SW) * BW) + (i % SW) + l - Delta;
                                if (0 <= j && j < J)
                                    if (((bytesSmall[(i * 4) + 2] - Deviation <= bytesBig[(j * 4) + 2]) && (bytesSmall[(i * 4) + 2] + Deviation >= bytesBig[(j * 4) + 2]) && (bytesSmall[(i * 4) + 1] - Deviation <= bytesBig[(j * 4) + 1]) && (bytesSmall[(i * 4) + 1] + Deviation >= bytesBig[(j * 4) + 1]) && (bytesSmall[(i * 4)] - Deviation <= bytesBig[(j * 4)]) && (bytesSmall[(i * 4)] + Deviation >= bytesBig[(j * 4)])))
                                    {
                                        // The first matched Big pixel is kept and later used to
                                        // correct the location when the placement wraps across a
                                        // row.
                                        if (bool_Find1Pixel)
                                        {
                                            Find1Pixel = j;
                                            bool_Find1Pixel = false;
                                        }
                                        count_accept++;
                                    }
                            }
                        }
                        if (count_accept >= accept_count)
                        {
                            // The top-left linear index is split into column and row. C# remainder
                            // keeps the sign, so a negative index gives a negative X.
                            Point location = new Point((l - Delta) % BW, (l - Delta) / BW);
                            // A negative X is moved onto the previous row by adding BW and
                            // lowering Y.
                            if (location.X < 0)
                            {
                                location.Y = location.Y + ((location.X / BW) - 1);
                                location.X = location.X + BW;
                            }
                            // If the corner's column lies right of the first matched pixel, the
                            // placement wrapped from the previous row. X is shifted back by BW,
                            // which can make it negative, and Y is taken from the first matched
                            // pixel's row.
                            if (location.X > (Find1Pixel % BW))
                            {
                                location.X = location.X - BW;
                                location.Y = Find1Pixel / BW;
                            }
                            bool bool_Add = true;
                            int count_FullList = FullList.Count;

                            // A new hit that overlaps an existing result by less than a template
                            // size on both axes is treated as the same object.
                            for (int i = 0; i < count_FullList; i++)
                            {
                                Coordinates coord = FullList[i];
                                if (Math.Abs(location.X - coord.Location.X) < SW && Math.Abs(location.Y - coord.Location.Y) < SH)
                                {
                                    // The stored result is replaced only when the new accuracy is
                                    // strictly higher. For example, 72 matches out of 80
                                    // non-background pixels rounds to 90.
                                    if (Math.Round(count_accept * 100d / (S - count_Small)) > coord.Accuracy)
                                    {
                                        coord.Location = location;
                                        coord.FirstPixel = new Point(Find1Pixel % Big.Width, Find1Pixel / Big.Width);
                                        coord.Accuracy = (int)Math.Round(count_accept * 100d / (S - count_Small));
                                        FullList[i] = coord;
                                    }
                                    bool_Add = false;
                                    break;
                                }
                            }
                            // New results are added only while under the CountImage limit, where 0
                            // means no limit.
                            if (bool_Add && (CountImage == 0 || FullList.Count < CountImage))
                            {
                                FullList.Add(new Coordinates
                                {
                                    Location = location,
                                    FirstPixel = new Point(Find1Pixel % Big.Width, Find1Pixel / Big.Width),
                                    Accuracy = (int)Math.Round(count_accept * 100d / (S - count_Small))
                                });
                            }
                        }
                    }
                }

                // The anchor loop ends as soon as the result list holds CountImage entries.
                if ((CountImage > 0) && (CountImage == FullList.Count))
                    break;
            }
            
            
            // Results are returned ordered by row, then column.
            if (FullList.Count > 1)
                FullList.Sort(new ListComparer());

            return FullList;
        }
        
        /// <summary>
        /// Orders results by a single key of |Y| shifted left 16 bits plus the signed X. For
        /// example, (X=5, Y=2) gives 131077, which sorts before any result on row 3 while |X| stays
        /// below 65536.
        /// </summary>
        public class ListComparer : IComparer<Coordinates>
        {
            public int Compare(Coordinates p1, Coordinates p2)
            {
                //составляем ключ из координат Y и X для удобного сравнения
                int p1_xy, p2_xy;
                if (p1.Location.Y < 0)
                    p1_xy = (0 - p1.Location.Y) << 16;
                else
                    p1_xy = p1.Location.Y << 16;

                if (p2.Location.Y < 0)
                    p2_xy = (0 - p2.Location.Y) << 16;
                else
                    p2_xy = p2.Location.Y << 16;

                if (p1.Location.X < 0)
                    p1_xy -= (0 - p1.Location.X);
                else
                    p1_xy += p1.Location.X;

                if (p2.Location.X < 0)
                    p2_xy -= (0 - p2.Location.X);
                else
                    p2_xy += p2.Location.X;

                // The keys are compared directly rather than subtracted.
                if (p1_xy > p2_xy) return 1;
                if (p1_xy < p2_xy) return -1;
                else return 0;
            }
        }
        /// <summary>
        /// Location is the template's top-left corner in Big, FirstPixel is the first matched Big
        /// pixel, and Accuracy is a percentage from 0 to 100.
        /// </summary>
        public class Coordinates
        {
            public Point Location;
            public Point FirstPixel;
            public int Accuracy;
        }
        /// <summary>
        /// Delta is an offset in Big's linear pixel index; index is the pixel's position in the
        /// template.
        /// </summary>
        public struct OffSet
        {
            public int Delta;
            public int index;

            public OffSet(int _Delta, int _index)
            {
                Delta = _Delta;
                index = _index;
            }
        }
        /// <summary>
        /// Holds inclusive per-channel bounds; they can fall below 0 or exceed 255, which simply
        /// widens the accepted range.
        /// </summary>
        private struct ColorMinMax
        {
            public int Rmin;
            public int Gmin;
            public int Bmin;
            public int Rmax;
            public int Gmax;
            public int Bmax;

            public ColorMinMax (int rmin, int gmin, int bmin, int rmax, int gmax, int bmax)
            {
                Rmin = rmin;
                Gmin = gmin;
                Bmin = bmin;
                Rmax = rmax;
                Gmax = gmax;
                Bmax = bmax;
            }
        }
/// <summary>
/// Поиск искомого цвета на изображении
/// </summary>
/// <param name="Img">Изображение, на котором искать</param>
/// <param name="ListColor">Искомый цвет объекта</param>
/// <param name="ListColorMin">Минимальное количество точек для каждого конкретного искомого цвета</param>
/// <param name="Deviation">Вариация фильтра, % Для ориентира, при Deviation = 20 фиолетовый будет распознаваться как синий, голубой, красный, зелёный. Может быть от 0 до 100</param>
/// <param name="MinColor">Минимальное количество цветов найденного объекта</param>
/// <param name="SizeObject">Размер объекта (размер области) в котором должны присутствовать все найденные цвета</param>
/// <param name="SizeNoSearch">Размер области объекта где не искать объект. Если вы уже нашли объект, то объект может находиться на границе области, но возможно остальное изображение объекта не попадает в область, что даст вам ещё один найденный объект</param>
/// <param name="MinPixel">Минимальное количество точек найденного объекта</param>
/// <param name="MaxPixel">Максимальное количество точек найденного объекта</param>
/// <param name="CountObject">Количество найденных объектов. Прерывает поиск после нахождения указанного количества объектов</param>
/// <returns>Координаты центра найденных точек каждого объекта, прошедшего все фильтры</returns>
public static List<Point> FindHeapColor(Bitmap Img, List<Color> ListColor, List<int> ListColorMin, int Deviation, int MinColor, Size SizeObject, Size SizeNoSearch, int MinPixel, int MaxPixel, int CountObject)
{
    // Checks run in order, and the first one that fails returns null.
    if (Img == null)
    {
        Console.WriteLine("Изображение == null");
        return null;
    }
    if (ListColor.Count != ListColorMin.Count)
    {
        Console.WriteLine("Количество ListColor != количеству ListColorMin");
        return null;
    }
    if (ListColor.Count < MinColor)
    {
        Console.WriteLine("ListColor.Count меньше MinColor");
        return null;
    }
    if (SizeObject.Width > Img.Width || SizeObject.Height > Img.Height)
    {
        Console.WriteLine("Размер объекта больше чем размер изображения");
        return null;
    }
    if (SizeNoSearch.Width > Img.Width || SizeNoSearch.Height > Img.Height)
    {
        Console.WriteLine("Размер зоны где не искать больше чем размер изображения");
        return null;
    }

    // Other pixel formats are converted to a 32bppRgb copy so the 4-byte reading below still
    // holds.
    Bitmap Source = Img;
    if (Img.PixelFormat != PixelFormat.Format32bppRgb && Img.PixelFormat != PixelFormat.Format32bppArgb)
    {
        Img = Img.Clone(new Rectangle(new Point(), Img.Size), PixelFormat.Format32bppRgb);
    }

    int w = Img.Width;
    int h = Img.Height;

    Rectangle ImgRectangle = new Rectangle(0, 0, w, h);
    System.Drawing.Imaging.BitmapData data = Img.LockBits(ImgRectangle, System.Drawing.Imaging.ImageLockMode.ReadWrite, Img.PixelFormat);

    IntPtr ImgPointer = data.Scan0;
    int a = Math.Abs(data.Stride) * h;
    byte[] bytesImg = new byte[a];
    Marshal.Copy(ImgPointer, bytesImg, 0, a);

    Img.UnlockBits(data);
    // The converted copy is no longer needed once its bytes are read.
    if (Img != Source)
        Img.Dispose();
    List<Point> Points = new List<Point>();
    List<Point> resPoints = new List<Point>();

    int LstColorCount = ListColor.Count;
    // Each entry stores a packed colour with R in the low byte, G in the next and B in bits 16–23,
    // matching FonColor's layout in FindImage.
    int?[,] Colors = new int?[w, h];
    int count_img = w * h;

    for (int i = 0; i < count_img; i++)
        Colors[(i % w), i / w] = bytesImg[(i * 4) + 2] + (bytesImg[(i * 4) + 1] << 8) + (bytesImg[(i * 4)] << 16);

    List<ColorMinMax> ListFilters = new List<ColorMinMax>();
    // Deviation is a percentage of 255 applied equally to each channel. For example, Deviation 20
    // gives 20*255/100 = 51, so R 100 accepts 49–151.
    for (int i = 0; i < LstColorCount; i++)
    {
        ColorMinMax CMinMax = new ColorMinMax
        (
            ListColor[i].R - (Deviation * 255 / 100),
            ListColor[i].G - (Deviation * 255 / 100),
            ListColor[i].B - (Deviation * 255 / 100),
            ListColor[i].R + (Deviation * 255 / 100),
            ListColor[i].G + (Deviation * 255 / 100),
            ListColor[i].B + (Deviation * 255 / 100)
        );
        ListFilters.Add(CMinMax);
    }

    // Set when the object limit is reached, so that both scan loops stop.
    bool breakAll = false;
    //Перебираем каждый пиксель рабочего поля
    for (int y = 0; y < h; y++)
    {
        for (int x = 0; x < w; x++)
        {
            int pixelR = ((int)Colors[x, y] & 255);
            int pixelG = ((int)Colors[x, y] >> 8 & 255);
            int pixelB = ((int)Colors[x, y] >> 16);

            //Перебираем фильтры
            for (int fltIndex = 0; fltIndex < LstColorCount; fltIndex++)
            {
                // Every pixel that matches any filter becomes a candidate seed for an object.
                if (pixelR >= ListFilters[fltIndex].Rmin && pixelR <= ListFilters[fltIndex].Rmax &&
                    pixelG >= ListFilters[fltIndex].Gmin && pixelG <= ListFilters[fltIndex].Gmax &&
                    pixelB >= ListFilters[fltIndex].Bmin && pixelB <= ListFilters[fltIndex].Bmax)
                {
                    // The object window starts at the seed's row and is centred horizontally on
                    // it, as the loops below show.
                    Rectangle main_rect = new Rectangle(x - SizeObject.Width / 2, y, SizeObject.Width, SizeObject.Height);
                    bool Skip = false;
                    int count = Points.Count;
                    for (int i = 0; i < count; i++)
                    {
                        Rectangle rect = new Rectangle(Points[i].X, Points[i].Y, SizeNoSearch.Width, SizeNoSearch.Height);
                        // A seed is skipped when its object window overlaps the no-search zone
                        // placed at the top-left of any earlier accepted seed.
                        if (Rectangle.Intersect(main_rect, rect) != Rectangle.Empty)
                        {
                            Skip = true;
                            break;
                        }
                    }
                    if (Skip) continue;

                    //Перебираем каждый пиксель рабочей области объекта
                    int[] CountArr = new int[ListFilters.Count];
                    for (int i = 0; i < CountArr.Length; i++) CountArr[i] = 0;
                    int SumX = 0;
                    int SumY = 0;
                    int CMinPixel = 0;

                    // Rows run from the seed downwards. Columns run from -(Width/2) up to Width/2,
                    // exclusive of the upper end. For example, a width of 5 gives offsets -2 to 1.
                    for (int yr = 0; yr < SizeObject.Height; yr++)
                    {
                        for (int xr = -(SizeObject.Width / 2); xr < SizeObject.Width / 2; xr++)
                        {
                            // Pixels outside the image are ignored, so windows near the edges
                            // count fewer pixels.
                            if (x + xr >= 0 && x + xr < w && y + yr < h)
                            {
                                // A pixel that matches several filters is counted once for each of
                                // them, both in CountArr and in the centroid sums.
                                for (int i = 0; i < LstColorCount; i++)
                                {
                                    int pixelR2 = ((int)Colors[x + xr, y + yr] & 255);
                                    int pixelG2 = ((int)Colors[x + xr, y + yr] >> 8 & 255);
                                    int pixelB2 = ((int)Colors[x + xr, y + yr] >> 16);
                                    if (pixelR2 >= ListFilters[i].Rmin && pixelR2 <= ListFilters[i].Rmax &&
                                        pixelG2 >= ListFilters[i].Gmin && pixelG2 <= ListFilters[i].Gmax &&
                                        pixelB2 >= ListFilters[i].Bmin && pixelB2 <= ListFilters[i].Bmax)
                                    {
                                        CountArr[i]++;
                                        CMinPixel++;
                                        SumX += x + xr;
                                        SumY += y + yr;
                                    }
                                }
                            }
                        }
                    }

                    // The result point is the average position of the counted pixels. It stays at
                    // (0,0) if none were counted.
                    if (CMinPixel > 0)
                    {
                        SumX /= CMinPixel;
                        SumY /= CMinPixel;
                    }

                    int CC = 0;
                    int SS = 0;
                    bool Run = true;
                    int l = CountArr.Length;
                    // CC counts the filters that reached their own minimum in ListColorMin, and SS
                    // adds up their pixels.
                    for (int i = 0; i < l; i++)
                    {
                        if (CountArr[i] < ListColorMin[i])
                            continue;
                        else
                        {
                            CC++;
                            SS += CountArr[i];
                        }
                    }
                    // The object is rejected if fewer than MinColor filters reached their minimum.
                    if (CC < MinColor) Run = false;
                    // MinPixel and MaxPixel are checked against SS, and a value of 0 turns off
                    // that bound.
                    if (MinPixel != 0 && SS < MinPixel) Run = false;
                    if (MaxPixel != 0 && SS > MaxPixel) Run = false;

                    if (Run == false)
                        continue;

                    // The limit is checked only when another object qualifies, so at most
                    // CountObject objects are returned.
                    if ((CountObject != 0) && (Points.Count == CountObject))
                    {
                        breakAll = true;
                        break;
                    }

                    // Points keeps the seed positions for the no-search check, while resPoints
                    // keeps the centroids that are returned.
                    Points.Add(new Point(x, y));
                    resPoints.Add(new Point(SumX, SumY));
                }
            }
            if (breakAll == true)
                break;
        }

        if (breakAll)
            break;
    }

    return resPoints;
}
    /// <summary>
    /// Slides an Area-sized window over both frames and returns non-overlapping windows in which
    /// few pixels are exactly equal. TotalAreas limits the count, with 0 meaning no limit.
    /// </summary>
    public static List<Rectangle> FindDynamicAreas(Bitmap FirstImage, Bitmap SecondImage, Size Area, int TotalAreas, int Accuracy, int Deviation)
    {
        if (FirstImage == null)
        {
            Console.WriteLine("FirstImage не должно быть null");
            return null;
        }
        if (SecondImage == null)
        {
            Console.WriteLine("SecondImage не должно быть null");
            return null;
        }
        if (FirstImage.Width != SecondImage.Width || FirstImage.Height != SecondImage.Height)
        {
            Console.WriteLine("Изображения должны иметь одинаковый размер");
            return null;
        }
        if (Area.Width <= 0 || Area.Height <= 0)
        {
            Console.WriteLine("Ширина и высота области поиска должны быть больше 0");
            return null;
        }
        if (Area.Width > FirstImage.Width || Area.Height > FirstImage.Height)
        {
            Console.WriteLine("Область поиска больше размера изображений");
            return null;
        }

        int w = FirstImage.Width;
        int h = FirstImage.Height;
        int areaSquare = Area.Width * Area.Height;

        Rectangle ImgRectangle = new Rectangle(0, 0, w, h);
        // Both frames are cloned to 32bppArgb so their byte layouts match whatever their source
        // format; the inputs are not locked or changed.
        Bitmap fImg = FirstImage.Clone(ImgRectangle, PixelFormat.Format32bppArgb);
        Bitmap sImg = SecondImage.Clone(ImgRectangle, PixelFormat.Format32bppArgb);

        System.Drawing.Imaging.BitmapData fdata = fImg.LockBits(ImgRectangle, System.Drawing.Imaging.ImageLockMode.ReadWrite, fImg.PixelFormat);

        IntPtr fImgPointer = fdata.Scan0;
        int fn = Math.Abs(fdata.Stride) * h;
        byte[] fImgBytes = new byte[fn];
        Marshal.Copy(fImgPointer, fImgBytes, 0, fn);

        fImg.UnlockBits(fdata);

        System.Drawing.Imaging.BitmapData sdata = sImg.LockBits(ImgRectangle, System.Drawing.Imaging.ImageLockMode.ReadWrite, sImg.PixelFormat);

        IntPtr sImgPointer = sdata.Scan0;
        int sn = Math.Abs(sdata.Stride) * h;
        byte[] sImgBytes = new byte[sn];
        Marshal.Copy(sImgPointer, sImgBytes, 0, sn);

        sImg.UnlockBits(sdata);

        // These are the counts of window positions that keep the whole window inside the image.
        int ExceptW = FirstImage.Width - Area.Width + 1;
        int ExceptH = FirstImage.Height - Area.Height + 1;
        List<Rectangle> DynamicAreas = new List<Rectangle>();
        // This is the largest number of exactly equal pixels a window may contain. For example, a
        // 10x10 area with Accuracy 80 gives 100 - 80 = 20.
        int maxEqualSquare = areaSquare - ((areaSquare * Accuracy) / 100);
        int rW = Area.Width;
        int rH = Area.Height;
        bool breakAll = false;
        for (int y = 0; y < ExceptH; y++)
        {
            for (int x = 0; x < ExceptW; x++)
            {
                // Before scanning a window, its top-left pixel is compared with a per-channel
                // tolerance of Deviation; if it is within tolerance, the window is skipped.
                int index = (y * w) + x;
                int fbr = fImgBytes[(index * 4) + 2] - Deviation;
                int fbg = fImgBytes[(index * 4) + 1] - Deviation;
                int fbb = fImgBytes[(index * 4)] - Deviation;
                int fbre = fImgBytes[(index * 4) + 2] + Deviation;
                int fbge = fImgBytes[(index * 4) + 1] + Deviation;
                int fbbe = fImgBytes[(index * 4)] + Deviation;
                if (sImgBytes[(index * 4) + 2] >= fbr && sImgBytes[(index * 4) + 2] <= fbre && sImgBytes[(index * 4) + 1] >= fbg && sImgBytes[(index * 4) + 1] <= fbge && sImgBytes[(index * 4)] >= fbb && sImgBytes[(index * 4)] <= fbbe)
                    continue;

                int currentEqualSquare = 0;
                bool skip = false;
                // Windows that intersect an already accepted area are skipped, so the results
                // never overlap.
                for (int i = 0; i < DynamicAreas.Count; i++) { if (DynamicAreas[i].IntersectsWith(new Rectangle(x, y, rW, rH))) { skip = true; break; } }
                if (skip) continue;

                for (int rY = 0; rY < rH; rY++)
                {
                    for (int rX = 0; rX < rW; rX++)
                    {
                        int rIndex = ((y + rY) * w) + x + rX;
                        // This comparison is exact, not tolerant. The window is rejected as soon
                        // as its count of equal pixels goes above maxEqualSquare.
                        if (fImgBytes[(rIndex * 4) + 2] == sImgBytes[(rIndex * 4) + 2] && fImgBytes[(rIndex * 4) + 1] == sImgBytes[(rIndex * 4) + 1] && fImgBytes[(rIndex * 4)] == sImgBytes[(rIndex * 4)])
                        {
                            currentEqualSquare++;
                            if (currentEqualSquare > maxEqualSquare)
                            {
                                skip = true;
                                break;
                            }
                        }
                    }
                    if (skip)
                    {
                        break;
                    }
                }
                if (!skip)
                {
                    // Once TotalAreas areas are found, the next qualifying window stops the whole
                    // scan.
                    if ((TotalAreas > 0) && (DynamicAreas.Count == TotalAreas))
                    {
                        breakAll = true;
                        break;
                    }
                    DynamicAreas.Add(new Rectangle(x, y, rW, rH));
                }
            }
            if (breakAll)
            {
                break;
            }
        }
        // Only the working copies are disposed here; the caller's bitmaps are left as they were.
        fImg.Dispose();
        sImg.Dispose();
        return DynamicAreas;
    }
}

}
