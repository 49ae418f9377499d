/*
 * Runs a one-shot interactive upgrade of a SQLite database file the user picks. It shows a backup
 * warning, then a file picker, then opens the file and starts one transaction in which
 * UpdateHelper12 changes the schema in a fixed order. It commits only if every step succeeds; the
 * first exception is printed and the transaction is rolled back.
 */
using System;
using System.Windows.Forms;
using System.Data.SQLite;
using System.Data.Common;

namespace DorneDor {
    class Program {
        #region Main
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args) {
            // Any answer other than Yes, including closing the box, exits before the file is
            // opened.
            DialogResult result = MessageBox.Show("警告！升级数据库前请自行备份原始数据库。继续升级？", "系统警告", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            if (result != DialogResult.Yes) {
                return;
            }

            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Title = "选择数据库文件";
            openFileDialog.Filter = "sqlite数据库文件(*.db3)|*.db3|所有文件(*.*)|*.*";
            openFileDialog.Multiselect = false;
            result = openFileDialog.ShowDialog();

            // Cancelling the picker returns at once without waiting for a key, unlike the path
            // that runs the upgrade.
            if (result != DialogResult.OK) {
                Console.WriteLine("未选择数据库文件!");
                return;
            }
            SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder();
            builder.DataSource = openFileDialog.FileName;

            Console.WriteLine("开始升级数据库...");
            using (SQLiteConnection connection = new SQLiteConnection(builder.ConnectionString)) {
                connection.Open();
                // One transaction spans all four update calls; the first exception skips the
                // remaining calls and reaches the Rollback below.
                SQLiteTransaction trans = connection.BeginTransaction();
                try {
                    Console.WriteLine("2.0.*->2.0.12");
                    UpdateHelper12 updater12 = new UpdateHelper12(connection);
                    updater12.UpdateConfigTable();
                    Console.WriteLine("升级config表完毕.");
                    updater12.UpdateCategoryTable();
                    Console.WriteLine("升级category表完毕.");
                    updater12.UpdateBlogTable();
                    Console.WriteLine("升级blog表完毕.");
                    updater12.UpdateGuestTable();
                    Console.WriteLine("升级guest表完毕.");

                    // Reached only when all four calls have returned without throwing.
                    trans.Commit();
                    Console.WriteLine("数据库升级成功!");
                }
                catch (Exception ex) {
                    Console.WriteLine("升级出现错误，错误信息:" + ex.Message);
                    trans.Rollback();
                }
                finally {
                    trans.Dispose();
                }
            }

            // Keeps the console output visible until a key is pressed, after either success or
            // rollback.
            Console.ReadKey();
        }
        #endregion
    }
}
