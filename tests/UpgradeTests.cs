/*
 * Tests that UpdateHelper12 upgrades an old-schema SQLite database. OldDatabase makes config,
 * category and blog tables with few columns and one config and one blog row; the test then runs
 * the four update steps and queries the new columns and the guestbook table.
 */
using System;
using System.Data.SQLite;
using System.IO;
using DorneDor;
using Xunit;

namespace BeldeRia.Tests
{
    public class UpgradeTests
    {
        static SQLiteConnection OldDatabase()
        {
            // A GUID file name gives each run its own database file.
            string file = Path.Combine(Path.GetTempPath(), "belderia-tests", Guid.NewGuid().ToString("N") + ".db3");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            var connection = new SQLiteConnection("Data Source=" + file);
            connection.Open();
            Execute(connection, "create table [lb_config]([id] integer not null primary key, [title] nvarchar(510) not null)");
            Execute(connection, "create table [lb_category]([id] integer not null primary key, [name] nvarchar(510) not null)");
            Execute(connection, "create table [lb_blog]([id] integer not null primary key, [title] nvarchar(1000) not null)");
            Execute(connection, "insert into [lb_config]([id],[title]) values(1,'旧博客')");
            Execute(connection, "insert into [lb_blog]([title]) values('旧日志')");
            // Returned open; the caller owns and disposes the connection.
            return connection;
        }

        /// <summary>
        /// ExecuteScalar returns the first column of the first row, or null for statements such as
        /// create and insert.
        /// </summary>
        static object Execute(SQLiteConnection connection, string sql)
        {
            using (var command = new SQLiteCommand(sql, connection))
                return command.ExecuteScalar();
        }

        [Fact]
        public void UpgradeAddsTheNewColumnsAndTheGuestbook()
        {
            using (SQLiteConnection connection = OldDatabase())
            {
                var updater = new UpdateHelper12(connection);
                updater.UpdateConfigTable();
                updater.UpdateCategoryTable();
                updater.UpdateBlogTable();
                updater.UpdateGuestTable();
                // Concatenating the three new columns gives "" only if each exists and holds an
                // empty string; a missing column fails the query and a NULL makes the result
                // DBNull.
                Assert.Equal("", Execute(connection, "select [keywords]||[description]||[notice] from [lb_config]"));
                // The category table is empty, so this mainly shows both new columns exist.
                Assert.Equal(0L, Execute(connection, "select count(*) from [lb_category] where [isshowurl]=1 or [showurl]<>''"));
                // Traced: title 旧日志, then |, then isurl 0, then empty url and keywords, giving
                // 旧日志|0.
                Assert.Equal("旧日志|0", Execute(connection, "select [title]||'|'||[isurl]||[url]||[keywords] from [lb_blog]"));
                // The guestbook table exists and starts empty.
                Assert.Equal(0L, Execute(connection, "select count(*) from [lb_guestbook]"));
            }
        }
    }
}
