/*
 * Applies the schema changes for the 2.0.12 upgrade through a connection the caller has already
 * opened. Each public method builds fixed SQL strings and runs them in order through a single
 * command: three methods add columns to lb_config, lb_category and lb_blog, and one creates
 * lb_guestbook. The class opens, commits and closes nothing, so transaction control stays with the
 * caller. No statement checks whether its column or table already exists, so running a method
 * twice on the same database throws.
 */
using System.Data.Common;

namespace DorneDor {
    public class UpdateHelper12 {
        /// <summary>
        /// Supplied by the caller and used for every command; it must already be open before any
        /// Update method is called.
        /// </summary>
        private DbConnection connection;

        #region 构造函数
        public UpdateHelper12(DbConnection connection) {
            this.connection = connection;
        }
        #endregion

        #region 升级config表
        public void UpdateConfigTable() {
            // Each added column is NOT NULL with a non-null default, because SQLite will not add a
            // NOT NULL column without one; existing rows receive the default, here an empty
            // string.
            string sql1 = "alter table [lb_config] add column [keywords] nvarchar(500) not null default ''";
            string sql2 = "alter table [lb_config] add column [description] nvarchar(1000) not null default ''";
            string sql3 = "alter table [lb_config] add column [notice] ntext not null default ''";
            using (DbCommand cmd = connection.CreateCommand()) {
                cmd.CommandText = sql1;
                cmd.ExecuteNonQuery();
                cmd.CommandText = sql2;
                cmd.ExecuteNonQuery();
                cmd.CommandText = sql3;
                cmd.ExecuteNonQuery();
            }
        }
        #endregion

        #region 升级category表
        public void UpdateCategoryTable() {
            string sql1 = "alter table [lb_category] add column [showurl] nvarchar(500) not null default ''";
            // Existing categories get 0 for this flag, while showurl starts as an empty string.
            string sql2 = "alter table [lb_category] add column [isshowurl] bit not null default 0";
            using (DbCommand cmd = connection.CreateCommand()) {
                cmd.CommandText = sql1;
                cmd.ExecuteNonQuery();
                cmd.CommandText = sql2;
                cmd.ExecuteNonQuery();
            }
        }
        #endregion

        #region 升级blog表
        /// <summary>
        /// Statements run in sequence, so if the third one throws, the first two columns have
        /// already been added on this connection.
        /// </summary>
        public void UpdateBlogTable() {
            string sql1 = "alter table [lb_blog] add column [keywords] nvarchar(500) not null default ''";
            string sql2 = "alter table [lb_blog] add column [description] nvarchar(1000) not null default ''";
            string sql3 = "alter table [lb_blog] add column [url] nvarchar(500) not null default ''";
            string sql4 = "alter table [lb_blog] add column [isurl] bit not null default 0";
            using (DbCommand cmd = connection.CreateCommand()) {
                cmd.CommandText = sql1;
                cmd.ExecuteNonQuery();
                cmd.CommandText = sql2;
                cmd.ExecuteNonQuery();
                cmd.CommandText = sql3;
                cmd.ExecuteNonQuery();
                cmd.CommandText = sql4;
                cmd.ExecuteNonQuery();
            }
        }
        #endregion

        #region 升级guest表
        public void UpdateGuestTable() {
            // id declared as INTEGER PRIMARY KEY becomes SQLite's rowid alias and is assigned
            // automatically when an insert omits it; posturl is the only column that accepts NULL.
            string sql = @"create table [lb_guestbook](
	                        [id] integer not null primary key,
	                        [parentid] int not null default 0,
	                        [istop] bit not null default 1,
	                        [title] nvarchar(255) not null,
	                        [content] ntext not null,
	                        [postuser] nvarchar(50) not null,
	                        [posttime] datetime not null,
	                        [postip] nvarchar(128) not null,
	                        [postmail] nvarchar(255) not null,
	                        [posturl] nvarchar(255),
	                        [isshow] bit not null default 1,
	                        [isrecivemail] bit not null default 0
                        );";
            using (DbCommand cmd = connection.CreateCommand()) {
                cmd.CommandText = sql;
                // Throws if lb_guestbook already exists, because the statement has no IF NOT
                // EXISTS clause.
                cmd.ExecuteNonQuery();
            }
        }
        #endregion
    }
}
