/*
 * Шифрование списков пользователей (XOR с ключом) и ключ этого компьютера.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Vernost
{
    internal class Cryptography
    {
        /// <summary>
        /// Каждый символ текста складывается по XOR с очередным символом ключа; повторный вызов
        /// возвращает исходный текст.
        /// </summary>
        public static string EncryptionXOR(string text, string key)
        {
            StringBuilder Result = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
                Result.Append((char)(text[i] ^ key[i % key.Length]));
            return Result.ToString();
        }
        public static string DecryptionXOR(string text, string key)
        {
            return EncryptionXOR(text, key);
        }
        /// <summary>
        /// Ключ компьютера: MD5 его имени и числа процессоров, строчными шестнадцатеричными цифрами.
        /// </summary>
        public static string GetKeyMashine()
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] Hash = md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + Environment.ProcessorCount));
                return BitConverter.ToString(Hash).Replace("-", "").ToLowerInvariant();
            }
        }
    }
}
