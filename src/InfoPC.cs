/*
 * Время с сервера точного времени (SNTP): по нему проверяются сроки лицензии, а не по часам
 * компьютера, которые пользователь может перевести.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace Vernost
{
    internal class InfoPC
    {
        private const string TimeServer = "pool.ntp.org";
        private const int TimeoutMs = 3000;
        /// <summary>
        /// Возвращает true и время сервера в CurrentTime; false, если сервер не ответил. Часы
        /// компьютера не используются.
        /// </summary>
        public static bool GetCurrentTime(ref DateTime CurrentTime)
        {
            try
            {
                byte[] Data = new byte[48];
                Data[0] = 0x1B; // LI = 0, версия 3, режим 3 (клиент)
                using (UdpClient Client = new UdpClient())
                {
                    Client.Client.ReceiveTimeout = TimeoutMs;
                    Client.Connect(TimeServer, 123);
                    Client.Send(Data, Data.Length);
                    IPEndPoint Remote = null;
                    Data = Client.Receive(ref Remote);
                }
                // Время передачи сервера: секунды и доли секунды с 1900 года, старший байт первым.
                ulong Seconds = (ulong)Data[40] << 24 | (ulong)Data[41] << 16 | (ulong)Data[42] << 8 | Data[43];
                ulong Fraction = (ulong)Data[44] << 24 | (ulong)Data[45] << 16 | (ulong)Data[46] << 8 | Data[47];
                double Ms = Seconds * 1000.0 + Fraction * 1000.0 / 0x100000000L;
                CurrentTime = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(Ms).ToLocalTime();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
