/*
 * Holds one SQLite connection, one command and one transaction per instance, each created lazily.
 * Reading Connection the first time opens the connection and begins a transaction at once. Command
 * binds itself to that connection and transaction, so every statement run through it joins the
 * same transaction. Close commits it, rolling back and rethrowing if the commit throws, and
 * Dispose calls Close before disposing the command and connection and clearing every field.
 * QueryNum only changes when callers call AddQuery.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SQLite;
using BeldeRia.Utility;
using BeldeRia.Entity;
using BeldeRia.Data;

namespace BeldeRia.Data.Sqlite
{
    /// <summary>
    /// 数据库提供程序实现
    /// </summary>
    public sealed class SqliteProvider : IDbProvider, IDisposable
    {

        #region 构造函数
        /// <summary>
        /// 实例化数据库提供程序
        /// </summary>
        public SqliteProvider()
        {
        }
        #endregion

        #region 属性
        /// <summary>
        /// 连接字符串
        /// </summary>
        public string ConnectionString
        {
            get
            {
                // The connection string is built once per instance and cached; Dispose resets it
                // to null, so the next read builds it again.
                if (this.connectionString == null)
                {
                    SQLiteConnectionStringBuilder sb = new SQLiteConnectionStringBuilder();
                    // The database file path is whatever Fetch.MapPath returns for
                    // WebConfig.BlogDbSetting, and pooling lets the SQLite provider reuse closed
                    // connections.
                    sb.DataSource = Fetch.MapPath(WebConfig.BlogDbSetting);
                    sb.Pooling = true;
                    this.connectionString = sb.ConnectionString;
                }
                return this.connectionString;
            }
        }

        /// <summary>
        /// 查询次数
        /// </summary>
        public uint QueryNum
        {
            get { return this.queryNum; }
        }

        /// <summary>
        /// 连接
        /// </summary>
        public IDbConnection Connection
        {
            get
            {
                if (this.connection == null)
                {
                    // First access opens the connection and starts the transaction together;
                    // transaction stays null until this runs, which is what IsInTracsaction
                    // reports.
                    this.connection = new SQLiteConnection(this.ConnectionString);
                    this.connection.Open();
                    this.transaction = connection.BeginTransaction();
                }
                return this.connection;
            }
        }

        /// <summary>
        /// 命令
        /// </summary>
        public IDbCommand Command
        {
            get
            {
                if (this.command == null)
                {
                    this.command = new SQLiteCommand();
                    this.command.Connection = this.Connection;
                    // Reading Connection on the line above is what creates the transaction, so
                    // this assignment has to come after it.
                    this.command.Transaction = this.transaction;
                }
                return this.command;
            }
        }

        /// <summary>
        /// 数据集
        /// </summary>
        public IDbDataAdapter DataAdapter
        {
            get
            {
                if (this.dataAdapeter == null)
                {
                    // The adapter wraps the shared Command, so it runs on the same connection and
                    // inside the same transaction.
                    this.dataAdapeter = new SQLiteDataAdapter(this.Command as SQLiteCommand);
                }

                return this.dataAdapeter;
            }
        }
        #endregion

        #region 通用方法
        /// <summary>
        /// 增加查询次数
        /// </summary>
        public void AddQuery()
        {
            this.queryNum++;
        }

        /// <summary>
        /// 打开连接
        /// </summary>
        public void Open()
        {
            // Reading Connection already opens a newly created connection, so this branch only
            // reopens one whose state is no longer Open.
            if (this.Connection.State != ConnectionState.Open)
            {
                this.Connection.Open();
            }
        }

        /// <summary>
        /// 关闭连接
        /// </summary>
        public void Close()
        {
            // If Connection was never read there is no connection or transaction, and nothing is
            // committed.
            if (this.connection != null)
            {
                try
                {
                    // Commit runs before the connection closes so the work done through Command is
                    // kept; if Commit throws, the transaction is rolled back, the exception is
                    // rethrown and the connection is left open.
                    this.transaction.Commit();
                }
                catch
                {
                    this.transaction.Rollback();
                    throw;
                }

                this.connection.Close();
            }
        }

        /// <summary>
        /// 释放连接
        /// </summary>
        public void Dispose()
        {
            // Close runs first so the transaction is committed while the command and connection
            // still exist.
            this.Close();

            if (this.command != null)
            {
                this.command.Dispose();
            }

            if (this.connection != null)
            {
                this.connection.Dispose();
            }

            // Clearing the fields lets a later read of Connection or Command build fresh objects
            // with a new transaction.
            this.connectionString = null;
            this.connection = null;
            this.command = null;
            this.dataAdapeter = null;
            this.transaction = null;
        }
        #endregion


        #region private field
        /// <summary>
        /// 连接字符串
        /// </summary>
        private string connectionString;

        /// <summary>
        /// 查询次数
        /// </summary>
        private uint queryNum = 0;

        /// <summary>
        /// 连接
        /// </summary>
        private IDbConnection connection;

        /// <summary>
        /// 命令
        /// </summary>
        private IDbCommand command;

        /// <summary>
        /// 数据集
        /// </summary>
        private IDbDataAdapter dataAdapeter;

        /// <summary>
        /// 事务对象
        /// </summary>
        private IDbTransaction transaction;
        #endregion


        /// <summary>
        /// 是否正在事务中
        /// </summary>
        public bool IsInTracsaction
        {
            // True from the first read of Connection until Dispose clears the field.
            get { return this.transaction != null; }
        }

        /// <summary>
        /// 开始事务
        /// </summary>
        public void BeginTransaction()
        {
        }

        /// <summary>
        ///  开始事务
        /// </summary>
        /// <param name="level">事务级别</param>
        public void BeginTransaction(IsolationLevel level)
        {
        }

        /// <summary>
        /// 提交事务
        /// </summary>
        public void Commit()
        {
        }

        /// <summary>
        /// 回滚事务
        /// </summary>
        public void Rollback()
        {
        }

        /// <summary>
        /// 创建数据库提供程序实例
        /// </summary>
        /// <returns>数据库提供程序实例</returns>
        public IDbProvider CreateInstance()
        {
            // Returns a fresh provider with its own connection state instead of this instance.
            return new SqliteProvider();
        }
    }
}
