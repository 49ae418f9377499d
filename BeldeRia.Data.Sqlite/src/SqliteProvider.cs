/*
 * Keeps one lazily created SQLite connection, command and data adapter per instance, all bound to
 * a transaction that begins as soon as the connection is first created. Helpers reach the
 * connection through Command, so the first statement opens the database file and starts the
 * transaction. Every later statement on the same provider shares that command and transaction.
 * Close commits the work, rolling back and rethrowing if the commit fails. Dispose calls Close and
 * then clears all fields, so the next use builds a fresh connection and transaction.
 */
using System;

using System.Data;
using System.Data.SQLite;

using BeldeRia.Utility;

namespace BeldeRia.Data.Sqlite {
    /// <summary>
    /// Sqlite连接
    /// </summary>
    public sealed class SqliteProvider : IDbProvider, IDisposable {
        #region 字段
        private string connectionString = null;
        /// <summary>
        /// Incremented once per statement by AddQuery; Dispose does not reset it, so it keeps
        /// counting across reconnects of the same instance.
        /// </summary>
        private uint queryNum = 0;
        private IDbConnection connection = null;
        private IDbCommand command = null;
        private IDbDataAdapter dataAdapeter = null;
        private IDbTransaction transaction = null;
        #endregion

        #region IDbConnection 成员
        /// <summary>
        /// 获取连接字符串
        /// </summary>
        public string ConnectionString {
            get {
                // Built once and cached; Dispose sets it back to null, so the next access rebuilds
                // it from the configured database setting.
                if (connectionString == null) {
                    SQLiteConnectionStringBuilder SCSB = new SQLiteConnectionStringBuilder();
                    // The data source is the blog database setting mapped to a physical file path;
                    // with pooling on, closing the connection returns it to the driver's pool.
                    SCSB.DataSource = Fetch.MapPath(WebConfig.BlogDbSetting);
                    SCSB.Pooling = true;

                    connectionString = SCSB.ConnectionString;
                }

                return connectionString;
            }
        }
        /// <summary>
        /// 获取执行语句数
        /// </summary>
        public uint QueryNum {
            get { return queryNum; }
        }
        /// <summary>
        /// 获取连接对象
        /// </summary>
        public IDbConnection Connection {
            get {
                if (connection == null) {
                    connection = new SQLiteConnection(ConnectionString);
                    connection.Open();
                    // The transaction is begun together with the connection and stored in the
                    // field that Command attaches, so every statement until Close runs inside it.
                    transaction = connection.BeginTransaction();
                }
                return connection;
            }
        }
        /// <summary>
        /// 获取执行对象
        /// </summary>
        public IDbCommand Command {
            get {
                if (command == null) {
                    command = new SQLiteCommand();
                    // Reading Connection here creates the connection and the transaction; this
                    // order is what makes transaction non-null on the next line.
                    command.Connection = Connection;
                    command.Transaction = transaction;
                }
                return command;
            }
        }
        /// <summary>
        /// 获取数据适配器对象
        /// </summary>
        public IDbDataAdapter DataAdapter {
            get {
                if (dataAdapeter == null) {
                    // The adapter wraps the shared command, so it selects with whatever
                    // CommandText and parameters were set last.
                    dataAdapeter = new SQLiteDataAdapter(Command as SQLiteCommand);
                }
                return dataAdapeter;
            }
        }
        /// <summary>
        /// 增加数据库查询次数
        /// </summary>
        public void AddQuery() {
            queryNum++;
        }
        /// <summary>
        /// 打开数据库
        /// </summary>
        public void Open() {
            // The first read of Connection already opens it, so this branch only reopens a
            // connection that was closed afterwards.
            if (!(Connection.State == ConnectionState.Open)) {
                Connection.Open();
            }
        }
        /// <summary>
        /// 关闭数据库
        /// </summary>
        public void Close() {
            if (connection != null) {
                //提交事务
                if (transaction != null) {
                    try {
                        // Commit runs only when a connection was created; if it throws, the
                        // transaction is rolled back and the exception rethrown before the connection
                        // is closed.
                        transaction.Commit();
                    } catch {
                        transaction.Rollback();
                        throw;
                    } finally {
                        transaction = null;
                    }
                }

                //关闭旧连接
                connection.Close();
            }
        }
        /// <summary>
        /// 释放对象
        /// </summary>
        public void Dispose() {
            try {
                //如果没有关闭，先关闭上一次的连接
                Close();
            } finally {
                //释放对象
                if (command != null) command.Dispose();
                // Fields are cleared afterwards so the same instance lazily rebuilds connection
                // string, connection, command and transaction on its next use.
                if (connection != null) connection.Dispose();

                //赋空
                connectionString = null;
                connection = null;
                command = null;
                dataAdapeter = null;
                transaction = null;
            }
        }
        #endregion

        #region 事务操作
        /// <summary>
        /// 获取是否包含在事务中
        /// </summary>
        public bool IsInTracsaction {
            // True from the moment the connection is created until Close commits or rolls back the
            // transaction, because the transaction is begun at the same moment as the connection.
            get { return transaction != null; }
        }
        /// <summary>
        /// 启动事务
        /// </summary>
        public void BeginTransaction() {
        }
        /// <summary>
        /// 启动事务
        /// </summary>
        /// <param name="level">事务级别</param>
        public void BeginTransaction(IsolationLevel level) {
        }
        /// <summary>
        /// 提交事务
        /// </summary>
        public void Commit() {
        }
        /// <summary>
        /// 回滚事务
        /// </summary>
        public void Rollback() {
        }
        #endregion

        /// <summary>
        /// 创建新的连接实例
        /// </summary>
        public IDbProvider CreateInstance() {
            // Returns an independent provider with its own connection, transaction and statement
            // count.
            return new SqliteProvider();
        }
    }
}
