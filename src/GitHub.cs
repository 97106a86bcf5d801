/*
 * Checks whether this machine is licensed by reading XOR-encrypted user lists from a GitHub
 * repository through Octokit, and can register a three-day demo by appending to one of them.
 * GetUsers downloads a list and parses it into UserInfo records. GetRegistration blocks on
 * GetUsers for the paid list, then the demo list. If the machine key is in neither, it calls
 * AddUserDemo to write a demo line and reads the list again. CheckVersion separately compares a
 * published version number with the running one.
 */
using Octokit;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Vernost
{
    public class GitHub
    {
        /// <summary>
        /// One parsed list entry: the machine key and the moment its access runs out, with the
        /// granted days already added.
        /// </summary>
        public struct UserInfo
        {
            public string Key;
            public DateTime EndDate;
        }
        /// <summary>
        /// Adds to the caller's list rather than returning a new one. Any failure in download,
        /// decryption or parsing is shown in a message box, and the entries added before it stay in
        /// Result.
        /// </summary>
        public static async Task GetUsers(string FileName, List<UserInfo> Result)
        {
            var client = new GitHubClient(new ProductHeaderValue("Vernost")) {Credentials = new Credentials("<github-token>")};
            var owner = "Syvafen";
            var repoName = "Vernost";
            try
            {
                var current = await client.Repository.Content.GetRawContent(owner, repoName, FileName);
                string UsersStr = Cryptography.DecryptionXOR(Encoding.UTF8.GetString(current), "<xor-key>");
                // Each record is a key of lowercase letters and digits, a day.month.year time, and
                // a number of days. Matches skips any text between records that does not fit this
                // shape.
                Regex regex = new Regex(@"([a-z\d]+)\s+(\d{2}.\d{2}.\d{2,4}\s+\d{2}:\d{2}:\d{2})\s+(\d+)");
                MatchCollection match = regex.Matches(UsersStr);
                foreach (Match m in match)
                {
                    GroupCollection groups = m.Groups;
                    // Parsing under ru-RU reads the date day first. For example, a record with 30
                    // in its last field gives an EndDate exactly 30 days after its stamped time.
                    Result.Add(new UserInfo
                    {
                        Key = groups[1].Value,
                        EndDate = DateTime.Parse(groups[2].Value, CultureInfo.GetCultureInfo("ru-RU")).AddDays(Int32.Parse(groups[3].Value))
                    });
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("Users Failed\n{0}", ex.Message.ToString()));
            }
        }
        /// <summary>
        /// Unlike GetUsers this method has no catch, so a failed download or update reaches the
        /// caller as a faulted task.
        /// </summary>
        public static async Task AddUserDemo(string FileName)
        {
            var client = new GitHubClient(new ProductHeaderValue("Vernost")) { Credentials = new Credentials("<github-token>") };
            var owner = "Syvafen";
            var repoName = "Vernost";
            var current = await client.Repository.Content.GetRawContent(owner, repoName, FileName);

            string UsersStr = Cryptography.DecryptionXOR(Encoding.UTF8.GetString(current), "<xor-key>");

            StringBuilder sb = new StringBuilder(UsersStr);
            DateTime d = DateTime.Now;

            if (InfoPC.GetCurrentTime(ref d))
            {
                // Written in the key, time, days shape that the regex in GetUsers expects, with 3
                // days so the demo lasts three days from the time obtained above.
                sb.Append(Cryptography.GetKeyMashine() + " " + d.ToString("dd.MM.yy HH:mm:ss") + " " + 3);

                // UpdateFile replaces the file only when given the SHA of its current blob, which
                // is read here from the main branch.
                var fileDetails = await client.Repository.Content.GetAllContentsByRef(owner, repoName, FileName, "main");

                await client.Repository.Content.UpdateFile(owner, repoName, FileName,
                new UpdateFileRequest("AddUserDemo", Cryptography.EncryptionXOR(sb.ToString(),"<xor-key>"), fileDetails.First().Sha));
            }
            else { MessageBox.Show("Error AddUserDemo"); }
        }
        /// <summary>
        /// Returns true with EndDate set to the remaining days when the machine is licensed, and
        /// false with EndDate 0 otherwise.
        /// </summary>
        public static bool GetRegistration(ref double EndDate)
        {
            string CurrentMashineKey = Cryptography.GetKeyMashine();

            DateTime CurrentTime = DateTime.Now;
            List<UserInfo> Result = new List<UserInfo>();
            // Task.Run followed by Wait makes this synchronous method block until the async
            // download finishes.
            Task FirstTask = Task.Run(async () =>
            {
                await GitHub.GetUsers("Users.txt", Result);
            });
            FirstTask.Wait();
            FirstTask.Dispose();
            foreach (UserInfo UserInfo in Result)
            {
                // The first record with this machine's key decides the outcome, so later
                // duplicates are never checked.
                if (UserInfo.Key == CurrentMashineKey)
                {
                    if (InfoPC.GetCurrentTime(ref CurrentTime))
                    {
                        if (CurrentTime.CompareTo(UserInfo.EndDate) == -1)
                        {
                            // Fractional days remain: an EndDate 36 hours after the current time
                            // yields 1.5.
                            EndDate = (UserInfo.EndDate - CurrentTime).TotalDays;
                            return true;
                        }
                        else
                        {
                            EndDate = 0;
                            return false;
                        }
                    }
                    else
                    {
                        MessageBox.Show("Error AddUserDemo");
                        EndDate = 0;
                        return false;
                    }
                }
            }
            // Reached only when the key is absent from the paid list.
            Result.Clear();
            FirstTask = Task.Run(async () =>
            {
                await GitHub.GetUsers("UsersDemo.txt", Result);
            });
            FirstTask.Wait();
            FirstTask.Dispose();
            foreach (UserInfo UserInfo in Result)
            {
                if (UserInfo.Key == CurrentMashineKey)
                {
                    if (InfoPC.GetCurrentTime(ref CurrentTime))
                    {
                        if (CurrentTime.CompareTo(UserInfo.EndDate) == -1)
                        {
                            EndDate = (UserInfo.EndDate - CurrentTime).TotalDays;
                            return true;
                        }
                        else
                        {
                            EndDate = 0;
                            return false;
                        }
                    }
                    else
                    {
                        MessageBox.Show("Error AddUserDemo");
                        EndDate = 0;
                        return false;
                    }
                }
            }
            // Neither list knew this machine, so a demo record is written and the demo list is
            // read again.
            FirstTask = Task.Run(async () =>
            {
                await GitHub.AddUserDemo("UsersDemo.txt");
            });
            FirstTask.Wait();
            FirstTask.Dispose();
            // Result is not cleared first, but its older entries already failed to match the key,
            // so they cannot change the result.
            FirstTask = Task.Run(async () =>
            {
                await GitHub.GetUsers("UsersDemo.txt", Result);
            });
            FirstTask.Wait();
            FirstTask.Dispose();
            EndDate = 0;
            foreach (UserInfo UserInfo in Result)
            {
                if (UserInfo.Key == CurrentMashineKey)
                {
                    // Fixed at the 3 days just written rather than computed from the stored
                    // record.
                    EndDate = 3;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Being async void, this cannot be awaited by callers, and its errors appear only through
        /// the message box.
        /// </summary>
        public static async void CheckVersion()
        {
            var client = new GitHubClient(new ProductHeaderValue("Vernost")) { Credentials = new Credentials("<github-token>") };
            var owner = "Syvafen";
            var repoName = "Vernost";
            try
            {
                var current = await client.Repository.Content.GetRawContent(owner, repoName, "Version.txt");
                string result = Encoding.UTF8.GetString(current);
                // en-US makes a dot the decimal separator whatever the machine's culture, so the
                // text 1.5 parses as 1.5.
                CultureInfo cultures = new CultureInfo("en-US");
                if (MainWindow.BotVersion < Convert.ToSingle(result, cultures))
                {
                    MessageBox.Show("Появилась новая версия бота");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Не удалось проверить версию программы" + "\r\n" + ex.Message.ToString());
            }

        }
    }
}
