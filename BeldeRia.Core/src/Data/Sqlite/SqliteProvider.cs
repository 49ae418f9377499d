/*
 * Gives each instance one lazily created SQLite connection, which is opened with a transaction
 * begun on it the first time Connection is read. Command and DataAdapter are built on that same
 * connection and transaction. Close commits the transaction, or rolls it back and rethrows if the
 * commit fails, then disposes it and closes the connection. Dispose calls Close, disposes the
 * command and connection, and clears every field so the next access builds fresh objects. QueryNum
 * changes only through AddQuery.
 */
using System;
using System.Data;
using BeldeRia.Core.Utils;
using System.Data.SQLite;

namespace BeldeRia.Core.Data.Sqlite {
	/// <summary>
	/// Sqlite数据库提供程序
	/// </summary>
	public sealed class SqliteProvider : IDbProvider, IDisposable {
		#region Fields 字段
		/// <summary>
		/// Built once from the blog database setting and cached; Dispose sets it back to null so it
		/// is rebuilt on the next read.
		/// </summary>
		private string connectionString;
		private uint queryNum;
		private IDbConnection connection;
		private IDbCommand command;
		private IDbDataAdapter dataAdapeter;
		private IDbTransaction transaction;
		#endregion
		#region Constructor 构造
		public SqliteProvider() { }
		#endregion
		#region Properies 属性
		/// <summary>
		/// 数据库连接字符串
		/// </summary>
		public string ConnectionString {
			get {
				if (connectionString == null) {
					var con = new SQLiteConnectionStringBuilder();
					con.DataSource = Fetch.MapPath(WebConfig.BlogDbSetting);
					con.Pooling = true;
					con.Enlist = false; //事务由本类管理, 不加入宿主线程上的环境事务
					connectionString = con.ConnectionString;
				}
				return connectionString;
			}
		}

		/// <summary>
		/// 查询次数
		/// </summary>
		public uint QueryNum {
			get { return queryNum; }
		}
		/// <summary>
		/// 获取连接，只有调用AddQuery()时，才增加计数
		/// </summary>
		public IDbConnection Connection {
			get {
				if (connection == null) {
					connection = new SQLiteConnection(this.ConnectionString);
					connection.Open();
					// Begun together with the first open, so every command run through Command
					// stays inside this transaction until Close commits it.
					transaction = connection.BeginTransaction();
				}
				return connection;
			}
		}
		/// <summary>
		/// 一个数据库命令
		/// </summary>
		public IDbCommand Command {
			get {
				if (command == null) {
					command = new SQLiteCommand();
					command.Connection = this.Connection;
					// Reading this.Connection on the line above creates the transaction if needed,
					// so this field is already set when it is attached here.
					command.Transaction = this.transaction;
				}
				return command;
			}
		}
		/// <summary>
		/// 数据库操作适配器
		/// </summary>
		public IDbDataAdapter DataAdapter {
			get {
				if (dataAdapeter == null) {
					// Wraps the shared Command, so the adapter uses the same connection and
					// transaction.
					dataAdapeter = new SQLiteDataAdapter((SQLiteCommand)Command);
				}
				return dataAdapeter;
			}
		}
		#endregion
		#region Methods 方法
		/// <summary>
		/// 添加一个查询
		/// </summary>
		public void AddQuery() {
			queryNum++;
		}
		/// <summary>
		/// 打开连接
		/// </summary>
		public void Open() {
			// The Connection getter already opens a new connection, so this branch only reopens
			// one closed by Close; no transaction is begun then, because Close nulled it.
			if (this.Connection.State != ConnectionState.Open) {
				this.Connection.Open();
			}
		}
		/// <summary>
		/// 关闭连接
		/// </summary>
		public void Close() {
			// Does nothing if Connection was never read, so closing an unused provider never opens
			// a connection.
			if (connection != null && connection.State == ConnectionState.Open) {
				try {
					if (transaction != null) {
						transaction.Commit();
					}
				} catch {
					// A failed commit is rolled back and rethrown; the finally block still
					// disposes the transaction and closes the connection.
					transaction.Rollback();
					throw;
				} finally {
					if (transaction != null) {
						transaction.Dispose();
						transaction = null;
					}
					connection.Close();
				}
			}
		}
		/// <summary>
		/// 释放资源
		/// </summary>
		public void Dispose() {
			// Close runs first so pending work is committed before the objects are disposed.
			this.Close();

			if (command != null) {
				command.Dispose();
			}
			if (connection != null) {
				connection.Dispose();
			}
			connectionString = null;
			connection = null;
			command = null;
			dataAdapeter = null;
			transaction = null;
		}
		#endregion
		#region IDbProvider 成员

		/// <summary>
		/// 是否是事务状态
		/// </summary>
		public bool IsInTracsaction {
			// True from the first read of Connection until Close or Dispose clears the
			// transaction.
			get { return transaction != null; }
		}

		/// <summary>
		/// 开始事务
		/// </summary>
		public void BeginTransaction() {
		}
		/// <summary>
		/// 开始事务
		/// </summary>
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
		/// <summary>
		/// 创建新实例
		/// </summary>
		public IDbProvider CreateInstance() {
			// The new provider opens no connection until its Connection is first read.
			return new SqliteProvider();
		}
		#endregion
	}
}
