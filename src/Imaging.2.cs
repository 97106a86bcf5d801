using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Vernost
{
    class Imaging
    {
        /// <summary>
        /// Renders the window through PrintWindow into a bitmap sized to the window DC's visible
        /// clip bounds. Returns null if the window DC cannot be obtained. The caller owns the
        /// returned bitmap.
        /// </summary>
        public static Bitmap GetImage(IntPtr hWnd)//получить скриншот исходя из дескриптора окна (origin) 
        {
            Bitmap bitmap;
            Graphics gfxBitmap;
            IntPtr hdcSource = WinApi.GetDC(hWnd);
            if (hdcSource == IntPtr.Zero)
            {
                return null;
            }
            using (Graphics gfxScreen = Graphics.FromHdc(hdcSource))
            {
                bitmap = new Bitmap((int)gfxScreen.VisibleClipBounds.Width, (int)gfxScreen.VisibleClipBounds.Height);

                // create a device context we can copy to
                gfxBitmap = Graphics.FromImage(bitmap);

                // get a device context for the bitmap
                IntPtr hdcDest = gfxBitmap.GetHdc();
                // render the window into the device context
                WinApi.PrintWindow(hWnd, hdcDest, 3);

                // release device context
                gfxBitmap.ReleaseHdc(hdcDest);
                WinApi.ReleaseDC(hWnd, hdcSource);
            }
            gfxBitmap.Dispose();
            return bitmap;
        }

        public static Bitmap GetImage(IntPtr hWnd, Rectangle rectangle)
        {
            // A zero handle captures the rectangle straight from the screen, in screen
            // coordinates.
            if (hWnd == IntPtr.Zero)
            {
                Bitmap img = new Bitmap(rectangle.Width, rectangle.Height, PixelFormat.Format32bppArgb);
                using (Graphics graphics = Graphics.FromImage(img))
                {
                    graphics.CopyFromScreen(rectangle.Location, Point.Empty, rectangle.Size);
                }
                return img;
            }

            Bitmap bitmap, clone;
            Graphics gfxBitmap;
            IntPtr hdcSource = WinApi.GetDC(hWnd);
            if (hdcSource == IntPtr.Zero)
            {
                return null;
            }
            using (Graphics gfxScreen = Graphics.FromHdc(hdcSource))
            {
                bitmap = new Bitmap((int)gfxScreen.VisibleClipBounds.Width, (int)gfxScreen.VisibleClipBounds.Height, PixelFormat.Format32bppArgb);

                // create a device context we can copy to
                gfxBitmap = Graphics.FromImage(bitmap);
                
                // get a device context for the bitmap
                IntPtr hdcDest = gfxBitmap.GetHdc();
                // render the window into the device context
                WinApi.PrintWindow(hWnd, hdcDest, 3);

                // release device context
                gfxBitmap.ReleaseHdc(hdcDest);
                WinApi.ReleaseDC(hWnd, hdcSource);
            }
            gfxBitmap.Dispose();
            // Otherwise the rectangle is in window-image coordinates and must lie inside the
            // captured image, or Clone throws. The full capture is disposed once the clone is
            // made.
            clone = bitmap.Clone(rectangle, PixelFormat.Format32bppArgb);
            bitmap.Dispose();
            return clone;
        }
        ///Подсчет количества пикселей с указаным цветом и разбросом.
        ///<param name="SearchColor">Искомый цвет</param>
        ///<param name="Big">Изображение, на котором ищем</param>
        ///<param name="Count">Количество искомых</param>
        ///<param name="Deviation">Разброс (0..255)</param>
        public static int SumColor(Color SearchColor, Bitmap Big, int Count, int Deviation)
        {
            // The i * 4 indexing needs 4 bytes per pixel. At 32 bpp the stride equals width * 4,
            // so rows follow each other with no padding. Returning -1 separates invalid input from
            // zero matches.
            if (Big.PixelFormat != PixelFormat.Format32bppRgb && Big.PixelFormat != PixelFormat.Format32bppArgb)
            {
                Console.WriteLine("Изображение, на котором искать, должно быть 32 бита");
                return -1;
            }

            if (Deviation < 0 || Deviation > 255)
            {
                Console.WriteLine("Deviation должно быть от 0 до 255");
                return -1;
            }

            Rectangle bigRect = new Rectangle(0, 0, Big.Width, Big.Height);
            BitmapData bitmapData = Big.LockBits(bigRect, ImageLockMode.ReadWrite, Big.PixelFormat);
            IntPtr bigPtr = bitmapData.Scan0;
            int bigSize = Math.Abs(bitmapData.Stride) * Big.Height;
            byte[] BigPixels = new byte[bigSize];
            // Pixels are copied out and the bitmap is unlocked before scanning, so it is not held
            // locked during the loops.
            Marshal.Copy(bigPtr, BigPixels, 0, bigSize);
            Big.UnlockBits(bitmapData);

            //count - максимальное количество совпадений. Т.е считаем до первого count или пока не достигнем конца изображения 
            int pixels = Big.Width * Big.Height;

            byte deltaR = SearchColor.R;
            byte deltaG = SearchColor.G;
            byte deltaB = SearchColor.B;

            int SumPixel = 0;
            for (int i = 0; i < pixels; i++)
            {
                // Bytes are in B, G, R, A order, hence +2 for red and +0 for blue; alpha is
                // ignored. Each channel must lie within Deviation inclusive: red 100 with
                // Deviation 10 accepts 90..110.
                if ((deltaR - Deviation <= BigPixels[i * 4 + 2] && deltaR + Deviation >= BigPixels[i * 4 + 2])
                    && (deltaG - Deviation <= BigPixels[i * 4 + 1] && deltaG + Deviation >= BigPixels[i * 4 + 1])
                    && (deltaB - Deviation <= BigPixels[i * 4] && deltaB + Deviation >= BigPixels[i * 4]))
                {
                    SumPixel++;
                    // Count 0 counts every pixel. Otherwise counting stops at Count matches, so
                    // the result never exceeds Count.
                    if (Count != 0)
                        if (SumPixel == Count)
                            break;
                }
            }

            return SumPixel;
        }

        /// <summary>Функция для поиска изображения в заданном изображении 32bpp
        /// </summary>
        /// <param name="Small">Искомое изображение</param>
        /// <param name="Big">Изображение, на котором ищем</param>
        /// <param name="CountImage">Максимальное количество точных совпадений.</param>
        /// <param name="Accuracy">Процент точности от 1 до 100</param>
        /// <param name="Deviation">Разброс цвета от 0 до 255</param>
        /// <param name="CountAttempts">Количество попыток.</param>
        /// <param name="FonColor">Цвет фона (формат 0xbbggrr). Если задан, то при обработке данный цвет пропускается. -1 значит не задан.</param>
        public static List<Coordinates> FindImage(Bitmap Small, Bitmap Big, int CountImage, int Accuracy, int Deviation, int CountAttempts, int FonColor)
        {
            List<Coordinates> CoordinateList = new List<Coordinates>();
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

            if (Big.Width < Small.Width || Big.Height < Small.Height)
            {
                Console.WriteLine("Изображение, на котором искать, меньше искомого");
                return null;
            }

            // Accuracy must be 1..100 and Deviation 0..255.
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

            Rectangle SmallRect = new Rectangle(0, 0, Small.Width, Small.Height);
            Rectangle BigRect = new Rectangle(0, 0, Big.Width, Big.Height);

            BitmapData bitmapData = Small.LockBits(SmallRect, ImageLockMode.ReadWrite, Small.PixelFormat);
            IntPtr SmallPtr = bitmapData.Scan0;
            int SmallSize = Math.Abs(bitmapData.Stride) * Small.Height;
            byte[] SmallPixels = new byte[SmallSize];
            Marshal.Copy(SmallPtr, SmallPixels, 0, SmallSize);
            Small.UnlockBits(bitmapData);

            bitmapData = Big.LockBits(BigRect, ImageLockMode.ReadWrite, Big.PixelFormat);
            IntPtr BigPtr = bitmapData.Scan0;
            int BigSize = Math.Abs(bitmapData.Stride) * Big.Height;
            byte[] BigPixels = new byte[BigSize];
            Marshal.Copy(BigPtr, BigPixels, 0, BigSize);
            Big.UnlockBits(bitmapData);

            //Размер изображения Big
            int BigPixelsLen = Big.Width * Big.Height;
            //Размер патерна
            int SmallPixelsLen = Small.Width * Small.Height;
            //Количество пикселей фона в патерне
            int SmallPixels_Mask = 0;
            int SmallWidth = Small.Width;
            int SmallHeight = Small.Height;
            int BigWidth = Big.Width;

            // Counts background pixels so they are left out of the accuracy base. Example: a 10x10
            // pattern with 20 background pixels and Accuracy 90 needs (100 - 20) * 90 / 100 = 72
            // matching pixels. A negative FonColor means no background.
            if (FonColor > -1)
                for (int i = 0; i < SmallPixelsLen; i++)
                {
                    if (SmallPixels[i * 4 + 2] == (FonColor & 0xFF) &&
                        SmallPixels[i * 4 + 1] == ((FonColor >> 8) & 0xFF) &&
                        SmallPixels[i * 4 + 0] == (FonColor >> 16))
                        SmallPixels_Mask++;
                }

            //вычислим сколько должно совпадать пикселей в переборе
            int AccAdd = (SmallWidth * SmallHeight - SmallPixels_Mask) * Accuracy / 100;

            int deltaR = Deviation;
            int deltaG = Deviation;
            int deltaB = Deviation;

            List<OffSet> OffSetList = new List<OffSet>();
            List<OffSet> OffSetListDivide = new List<OffSet>();

            //точки патерна, которые не являются фоном
            for (int i = 0; i < SmallPixelsLen; i++)
            {
                if (FonColor <= -1 ||
                         SmallPixels[i * 4 + 2] != (FonColor & 0xFF) ||
                         SmallPixels[i * 4 + 1] != ((FonColor >> 8) & 0xFF) ||
                         SmallPixels[i * 4 + 0] != (FonColor >> 16))
                {
                    // Delta is the pattern pixel's offset in Big's linear index space and index is
                    // its position in Small. Example: Small width 10, Big width 800, i = 23 gives
                    // Delta 3 + 2 * 800 = 1603. Subtracting Delta from a Big position that matches
                    // this pixel gives the candidate top-left.
                    OffSetList.Add(new OffSet(i % SmallWidth + (i / SmallWidth) * BigWidth, i));
                }
            }

            float order = 1f;
            // With 0 attempts, or more attempts than there are pattern pixels, every
            // non-background pixel is an anchor and order stays 1.
            if (CountAttempts == 0 || CountAttempts > OffSetList.Count)
            {
                foreach (var offset in OffSetList)
                {
                    OffSetListDivide.Add(new OffSet(offset.Delta, offset.index));
                }
            }
            else
            {
                // Picks CountAttempts evenly spaced anchors. Example: 100 pattern pixels and
                // CountAttempts 4 give a step of 20 and anchors 20, 40, 60, 80. order then differs
                // from 1, which turns off the early exit in the anchor loop.
                order = (float)OffSetList.Count / (CountAttempts + 1);
                float t2 = order;
                while ((float)t2 < OffSetList.Count)
                {
                    OffSetListDivide.Add(new OffSet(OffSetList[(int)t2].Delta, OffSetList[(int)t2].index));
                    t2 += order;
                }
            }
            OffSetList.Clear();
            int len_alg = OffSetListDivide.Count;

            //пробег по Big
            for (int f = 0; f < len_alg; f++)
            {
                //оставшихся точек патерна недостаточно для нужной точности
                if (order == 1f && SmallPixelsLen - f - SmallPixels_Mask < AccAdd)
                {
                    break;
                }

                // Every Big pixel is tried as the position of the current anchor. The same
                // placement can be found again from later anchors, and the duplicate check below
                // merges those.
                for (int pos = 0; pos < BigPixelsLen; pos++)
                {
                    int index = OffSetListDivide[f].index;
                    int Coords = OffSetListDivide[f].Delta;

                    if (SmallPixels[index * 4 + 2] - deltaR <= BigPixels[pos * 4 + 2] && SmallPixels[index * 4 + 2] + deltaR >= BigPixels[pos * 4 + 2]
                        && SmallPixels[index * 4 + 1] - deltaG <= BigPixels[pos * 4 + 1] && SmallPixels[index * 4 + 1] + deltaG >= BigPixels[pos * 4 + 1]
                        && SmallPixels[index * 4 + 0] - deltaB <= BigPixels[pos * 4 + 0] && SmallPixels[index * 4 + 0] + deltaB >= BigPixels[pos * 4 + 0])
                    {
                        int H_D = 0;

                        bool offNew_first_top = true;
                        //Первый совпавший пиксель
                        int pos_offNew = 0;

                        int offNew_len = 0;
                        for (int i = 0; i < SmallPixelsLen; i++)
                        {
                            if (FonColor <= -1 || SmallPixels[i * 4 + 0] + (SmallPixels[i * 4 + 1] << 8) + (SmallPixels[i * 4 + 2] << 16) != FonColor)
                            {
                                // Stops checking this placement once matching every remaining
                                // pixel could no longer reach AccAdd.
                                if (SmallPixelsLen - i + offNew_len < AccAdd)
                                    break;

                                // Linear index in Big of pattern pixel i when the pattern's
                                // top-left sits at pos - Coords. Rows are joined end to end, so a
                                // placement past the right edge continues on the next row. The
                                // bounds test only keeps the index inside the array. Example:
                                // Small width 10, Big width 800, i = 23 and pos - Coords = 1000
                                // give 2 * 800 + 3 + 1000 = 2603.
                                int index2 = i / SmallWidth * BigWidth + i % SmallWidth + (pos - Coords);

                                if ((index2 >= 0) && (index2 < BigPixelsLen) && SmallPixels[i * 4 + 2] - deltaR <= BigPixels[index2 * 4 + 2] && SmallPixels[i * 4 + 2] + deltaR >= BigPixels[index2 * 4 + 2]
                                    && SmallPixels[i * 4 + 1] - deltaG <= BigPixels[index2 * 4 + 1] && SmallPixels[i * 4 + 1] + deltaG >= BigPixels[index2 * 4 + 1]
                                    && SmallPixels[i * 4 + 0] - deltaB <= BigPixels[index2 * 4 + 0] && SmallPixels[i * 4 + 0] + deltaB >= BigPixels[index2 * 4 + 0])
                                {
                                    if (offNew_first_top)
                                    {
                                        pos_offNew = index2;
                                        offNew_first_top = false;
                                    }
                                    offNew_len++;
                                    H_D++;
                                }
                            }
                        }

                        if (offNew_len >= AccAdd)
                        {
                            Coordinates newCoords = new Coordinates
                            {
                                FirstPixel = new Point((pos - Coords) % BigWidth, (pos - Coords) / BigWidth)
                            };

                            // Turns a negative linear offset into a row above the image. With Big
                            // width 800, -5 gives X = -5, Y = 0 from % and /, and becomes X = 795,
                            // Y = -1. So Location may hold negative coordinates.
                            if (newCoords.FirstPixel.X < 0)
                            {
                                newCoords.FirstPixel.Y += (newCoords.FirstPixel.X / BigWidth) - 1;
                                newCoords.FirstPixel.X += BigWidth;
                            }

                            // A top-left column right of the first matched pixel means the
                            // placement wrapped across a row end. X is then moved back below zero
                            // and Y is set to the first matched pixel's row.
                            if (newCoords.FirstPixel.X > pos_offNew % BigWidth)
                            {
                                newCoords.FirstPixel.X -= BigWidth;
                                newCoords.FirstPixel.Y = pos_offNew / BigWidth;
                            }

                            //без дубликатов: оставляем совпадение с большей точностью
                            for (int rj = CoordinateList.Count, i = 0; i < rj; i++)
                            {
                                // Here newCoords.FirstPixel holds the computed top-left, which is
                                // stored as Location. Two results closer than the pattern size on
                                // both axes count as one, and the one with the higher accuracy
                                // stays.
                                if ((Math.Abs(newCoords.FirstPixel.X - CoordinateList[i].Location.X) < SmallWidth) && (Math.Abs(newCoords.FirstPixel.Y - CoordinateList[i].Location.Y) < SmallHeight))
                                {
                                    // Accuracy is matched pixels over non-background pixels,
                                    // rounded: 72 of 80 gives 90.
                                    if (Math.Round(((double)H_D) * 100 / (SmallPixelsLen - SmallPixels_Mask)) > CoordinateList[i].Accuracy)
                                    {
                                        CoordinateList[i].Location = newCoords.FirstPixel;
                                        CoordinateList[i].FirstPixel = new Point(pos_offNew % BigWidth, pos_offNew / BigWidth);
                                        CoordinateList[i].Accuracy = (int)Math.Round((((double)H_D) * 100) / (SmallPixelsLen - SmallPixels_Mask));
                                    }
                                    newCoords = null;
                                    break;
                                }
                            }

                            if (newCoords != null)
                            {
                                // CountImage 0 means no limit. Once the limit is reached, later
                                // placements can only replace existing entries.
                                if ((CountImage == 0 || CoordinateList.Count < CountImage))
                                {
                                    CoordinateList.Add(new Coordinates
                                    {
                                        Location = newCoords.FirstPixel,
                                        FirstPixel = new Point(pos_offNew % BigWidth, pos_offNew / BigWidth),
                                        Accuracy = (int)Math.Round((H_D * 100.0) / (SmallPixelsLen - SmallPixels_Mask))
                                    });
                                }
                            }
                        }
                    }
                }

                // The limit is checked only after a full pass over Big for the current anchor.
                if (CountImage > 0 && CountImage == CoordinateList.Count)
                    break;
            }

            if (CoordinateList.Count > 1)
                CoordinateList.Sort(new ListComparer());

            return CoordinateList;
        }

        /// <summary>Поиск на изображении определенных цветов в заданные области</summary>
        public static List<Point> FindHeapColor(Bitmap Img, List<Color> ListColor, List<int> ListColorMin, int Deviation, int MinColor, Size SizeObject, Size SizeNoSearch, int MinPixel, int MaxPixel, int CountObject)
        {
            //проверки разные
            #region check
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

            // A MinColor above the number of colours could never be met.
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

            if (Img.PixelFormat != PixelFormat.Format32bppRgb && Img.PixelFormat != PixelFormat.Format32bppArgb)
            {
                // When the image is not 32 bpp, a 32 bpp clone is scanned instead so the i * 4
                // indexing holds. The caller's bitmap is left as it was.
                Img = Img.Clone(new Rectangle(Point.Empty, Img.Size), PixelFormat.Format32bppRgb);
            }
            #endregion

            int width = Img.Width;
            int height = Img.Height;

            Rectangle ScanArea = new Rectangle(0, 0, width, height);
            BitmapData bitmapData = Img.LockBits(ScanArea, ImageLockMode.ReadWrite, Img.PixelFormat);
            IntPtr Ptr = bitmapData.Scan0;
            int Size = Math.Abs(bitmapData.Stride) * height;
            byte[] Pixels = new byte[Size];
            Marshal.Copy(Ptr, Pixels, 0, Size);
            Img.UnlockBits(bitmapData);

            List<Point> listObject = new List<Point>();
            List<Point> listObjectCenter = new List<Point>();

            int ColorCount = ListColor.Count;

            int pixels = width * height;

            int[,] PixelsInt = new int[width, height];
            for (int i = 0; i < pixels; i++)
            {
                // Packs R into the low byte, G into the next and B into the high one, matching the
                // unpacking below.
                PixelsInt[i % width, i / width] = Pixels[i * 4 + 2] + (Pixels[i * 4 + 1] << 8) + (Pixels[i * 4] << 16);
            }

            List<ColorMinMax> listColorMinMax = new List<ColorMinMax>();

            //разбросы - 255 - максимальное значение -
            for (int i = 0; i < ColorCount; i++)
            {
                // Here Deviation is a percentage of 255: 10 widens each channel by 2550 / 100 =
                // 25. Bounds are not clamped, and channel values stay within 0..255, so a bound
                // outside that range accepts every value on that side.
                ColorMinMax cmm = new ColorMinMax(ListColor[i].R - (Deviation * 255 / 100), ListColor[i].G - (Deviation * 255 / 100), ListColor[i].B - (Deviation * 255 / 100),
                                                  ListColor[i].R + (Deviation * 255 / 100), ListColor[i].G + (Deviation * 255 / 100), ListColor[i].B + (Deviation * 255 / 100));
                listColorMinMax.Add(cmm);
            }

            bool Break1 = false;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int r = (PixelsInt[x, y] & 0xFF);
                    int g = ((PixelsInt[x, y] >> 8) & 0xFF);
                    int b = (PixelsInt[x, y] >> 16);


                    for (int c = 0; c < ColorCount; c++)
                    {
                        if (r >= listColorMinMax[c].Rmin && r <= listColorMinMax[c].Rmax && g >= listColorMinMax[c].Gmin && g <= listColorMinMax[c].Gmax && b >= listColorMinMax[c].Bmin && b <= listColorMinMax[c].Bmax)
                        {
                            Rectangle zone = new Rectangle(x, y, SizeObject.Width, SizeObject.Height);
                            bool IsZone = false;
                            int lcF = listObject.Count;
                            // A seed is skipped if its object rectangle touches the no-search
                            // rectangle placed at any accepted object's seed point.
                            for (int lc = 0; lc < lcF; lc++)
                            {
                                Rectangle arFrg = new Rectangle(listObject[lc].X, listObject[lc].Y, SizeNoSearch.Width, SizeNoSearch.Height);
                                if (Rectangle.Intersect(zone, arFrg) != Rectangle.Empty)
                                {
                                    IsZone = true;
                                    break;
                                }
                            }

                            if (!IsZone)
                            {
                                int x_ = 0, y_ = 0, countpixel = 0;
                                int[] counter = new int[ColorCount];

                                for (int i = 0; i < counter.Length; i++)
                                    counter[i] = 0;

                                // Samples SizeObject.Height rows from y downwards and
                                // SizeObject.Width columns centred on x. Pixels outside the image
                                // are skipped. A pixel inside several colour ranges counts for
                                // each of them and weighs more in the centre.
                                for (int sz = 0; sz < SizeObject.Height; sz++)
                                    for (int sz2 = -(SizeObject.Width / 2); sz2 < (SizeObject.Width / 2); sz2++)
                                    {
                                        if (((x + sz2) >= 0) && ((x + sz2) < width) && ((y + sz) < height))
                                        {
                                            for (int c_ = 0; c_ < ColorCount; c_++)
                                            {
                                                r = (PixelsInt[x + sz2, y + sz] & 0xFF);
                                                g = ((PixelsInt[x + sz2, y + sz] >> 8) & 0xFF);
                                                b = (PixelsInt[x + sz2, y + sz] >> 16);

                                                if (r >= listColorMinMax[c_].Rmin && r <= listColorMinMax[c_].Rmax && g >= listColorMinMax[c_].Gmin && g <= listColorMinMax[c_].Gmax && b >= listColorMinMax[c_].Bmin && b <= listColorMinMax[c_].Bmax)
                                                {
                                                    counter[c_]++;
                                                    countpixel++;
                                                    x_ += x + sz2;
                                                    y_ += y + sz;
                                                }
                                            }
                                        }
                                    }

                                // The centre is the mean position of the matching pixels; integer
                                // division rounds toward zero.
                                if (countpixel > 0)
                                {
                                    x_ /= countpixel;
                                    y_ /= countpixel;
                                }

                                int count_color = 0;
                                bool fAdd = true;
                                int lcp = counter.Length;
                                // count_color is how many colours reached their own minimum from
                                // ListColorMin; at least MinColor are required.
                                for (int lcpc = 0; lcpc < lcp; lcpc++)
                                {
                                    if (counter[lcpc] >= ListColorMin[lcpc])
                                        count_color++;
                                }

                                if (count_color < MinColor)
                                    fAdd = false;

                                int Summ = 0;
                                for (int i = 0; i < count_color; i++)
                                    Summ += counter[i];

                                // A MinPixel or MaxPixel of 0 disables that limit.
                                if (MinPixel != 0 && Summ < MinPixel)
                                    fAdd = false;

                                if (MaxPixel != 0 && Summ > MaxPixel)
                                    fAdd = false;

                                if (fAdd)
                                {
                                    // CountObject 0 means unlimited. Otherwise the scan stops when
                                    // one more object qualifies after the limit is reached.
                                    if (CountObject != 0 && listObject.Count == CountObject)
                                    {
                                        Break1 = true;
                                        break;
                                    }
                                    listObject.Add(new Point(x, y));
                                    listObjectCenter.Add(new Point(x_, y_));
                                }
                            }
                        }
                    }

                    if (Break1)
                        break;
                }

                if (Break1)
                    break;
            }

            // Returns the centres. The seed points in listObject only drive the no-search
            // exclusion.
            return listObjectCenter;
        }

        /// <summary>Поиск отличающихся областей на двух изображениях и вывод координат найденных областей.
        /// <para>Изображения должны быть одного размера.</para>
        /// </summary>
        /// <param name="FirstImage">Первое изображение</param>
        /// <param name="SecondImage">Второе изображение</param>
        /// <param name="Area">Размер искомой области</param>
        /// <param name="TotalAreas">Необходимое количество отличающихся областей. Если 0 то возвращает все найденные области</param>
        /// <param name="Accuracy">Процент сравнения областей. Сколько пикселей должно из скольки совпадать, чтобы вернуть область.</param>
        /// <param name="Deviation">Отклонение цвета</param>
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

            //Размер области поиска
            if (Area.Width <= 0 || Area.Height <= 0)
            {
                Console.WriteLine("Ширина и высота области поиска должны быть больше 0");
                return null;
            }

            //Размер области поиска
            if (Area.Width > FirstImage.Width || Area.Height > FirstImage.Height)
            {
                Console.WriteLine("Область поиска больше размера изображений");
                return null;
            }

            int width = FirstImage.Width;
            int height = FirstImage.Height;


            int areaSize = Area.Width * Area.Height;

            Rectangle ScanArea = new Rectangle(0, 0, width, height);

            // Both images are cloned to the same 32 bpp layout so their bytes compare one to one
            // whatever the input formats. The clones are disposed at the end.
            Bitmap First = FirstImage.Clone(ScanArea, PixelFormat.Format32bppArgb);
            Bitmap Second = SecondImage.Clone(ScanArea, PixelFormat.Format32bppArgb);

            BitmapData bitmapData = First.LockBits(ScanArea, ImageLockMode.ReadWrite, First.PixelFormat);
            IntPtr Ptr = bitmapData.Scan0;
            int Size = Math.Abs(bitmapData.Stride) * height;
            byte[] Pixels = new byte[Size];
            Marshal.Copy(Ptr, Pixels, 0, Size);
            First.UnlockBits(bitmapData);

            bitmapData = Second.LockBits(ScanArea, ImageLockMode.ReadWrite, Second.PixelFormat);
            Ptr = bitmapData.Scan0;
            int Size_ = Math.Abs(bitmapData.Stride) * height;
            byte[] Pixels_ = new byte[Size_];
            Marshal.Copy(Ptr, Pixels_, 0, Size_);
            Second.UnlockBits(bitmapData);

            // These are the top-left positions where the whole area still fits: width 800 with
            // area width 10 gives 791 columns, 0..790.
            int xF = FirstImage.Width - Area.Width + 1;
            int yF = FirstImage.Height - Area.Height + 1;
            List<Rectangle> RectCoords = new List<Rectangle>();

            //Количество пикселей, которые должны отличаться в области поиска. (Не совпадать)
            int acc = areaSize - (areaSize * Accuracy / 100);
            int w = Area.Width;
            int h = Area.Height;
            bool Break = false;
            for (int y = 0; y < yF; y++)
            {
                for (int x = 0; x < xF; x++)
                {
                    int p = y * width + x;
                    // A seed pixel starts an area only if some channel in the second image differs
                    // from the first by more than Deviation.
                    int r1 = Pixels[p * 4 + 2] - Deviation;
                    int g1 = Pixels[p * 4 + 1] - Deviation;
                    int b1 = Pixels[p * 4 + 0] - Deviation;
                    int r2 = Pixels[p * 4 + 2] + Deviation;
                    int g2 = Pixels[p * 4 + 1] + Deviation;
                    int b2 = Pixels[p * 4 + 0] + Deviation;

                    //выбираем только те пиксели, которые не попадают в разброс
                    if (Pixels_[p * 4 + 2] < r1 || Pixels_[p * 4 + 2] > r2 || Pixels_[p * 4 + 1] < g1 || Pixels_[p * 4 + 1] > g2 || Pixels_[p * 4] < b1 || Pixels_[p * 4] > b2)
                    {
                        bool IsNew = false;
                        int lcF = RectCoords.Count;
                        // Areas never overlap: a seed whose area would intersect an accepted one
                        // is skipped.
                        for (int lc = 0; lc < lcF; lc++)
                        {
                            if (RectCoords[lc].IntersectsWith(new Rectangle(x, y, w, h)))
                            {
                                IsNew = true;
                                break;
                            }
                        }

                        if (!IsNew)
                        {
                            //Количество совпавших пикселей в области
                            int Count = 0;
                            bool fAdd = false;
                            for (int sz1 = 0; sz1 < h; sz1++)
                            {
                                for (int sz2 = 0; sz2 < w; sz2++)
                                {
                                    int p1 = (y + sz1) * width + x + sz2;

                                    // Inside the area, pixels are compared exactly, without
                                    // Deviation.
                                    if (Pixels[p1 * 4 + 2] == Pixels_[p1 * 4 + 2] && Pixels[p1 * 4 + 1] == Pixels_[p1 * 4 + 1] && Pixels[p1 * 4 + 0] == Pixels_[p1 * 4 + 0])
                                    {
                                        Count++;
                                        // acc is areaSize minus Accuracy percent of it. A 10x10
                                        // area at 90 gives 10, so the area is rejected as soon as
                                        // 11 pixels are equal.
                                        if (Count > acc)
                                        {
                                            fAdd = true;
                                            break;
                                        }
                                    }
                                }

                                if (fAdd)
                                    break;
                            }

                            if (!fAdd)
                            {
                                // TotalAreas 0 means no limit. Otherwise the scan stops when one
                                // more area qualifies after the limit is reached.
                                if (TotalAreas > 0)
                                    if (RectCoords.Count == TotalAreas)
                                    {
                                        Break = true;
                                        break;
                                    }

                                RectCoords.Add(new Rectangle(x, y, w, h));
                            }
                        }
                    }
                }

                if (Break)
                    break;
            }

            First.Dispose();
            Second.Dispose();

            return RectCoords;
        }

        /// <summary>
        /// Location is the pattern's top-left and may be negative. FirstPixel is the first matched
        /// pixel. Accuracy is the percentage of non-background pixels matched.
        /// </summary>
        public class Coordinates
        {
            public Point Location, FirstPixel;
            public int Accuracy;
        }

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
        /// Inclusive per-channel bounds, which may fall outside 0..255.
        /// </summary>
        private struct ColorMinMax
        {
            public int Rmin, Gmin, Bmin, Rmax, Gmax, Bmax;

            public ColorMinMax(int rmin, int gmin, int bmin, int rmax, int gmax, int bmax)
            {
                Rmin = rmin;
                Gmin = gmin;
                Bmin = bmin;
                Rmax = rmax;
                Gmax = gmax;
                Bmax = bmax;
            }
        }
        public class ListComparer : IComparer<Coordinates>
        {
            public int Compare(Coordinates p1, Coordinates p2)
            {
                // The key is Y * 65536 plus X, so the row decides first and the column second: X
                // 5, Y 2 gives 131077.
                int a;

                if (p1.Location.Y < 0)
                    a = 0 - p1.Location.Y << 16;
                else
                    a = p1.Location.Y << 16;

                int b;
                if (p2.Location.Y < 0)
                    b = 0 - p2.Location.Y << 16;
                else
                    b = p2.Location.Y << 16;

                if (p1.Location.X < 0)
                    a -= 0 - p1.Location.X;
                else
                    a += p1.Location.X;

                if (p2.Location.X < 0)
                    b -= 0 - p2.Location.X;
                else
                    b += p2.Location.X;

                if (a > b)
                    return 1;
                if (a < b)
                    return -1;

                return 0;
            }
        }
    }
}
