/*
 * Holds one SQL Server connection, one command and one data adapter per instance, each created on
 * first access and then reused, together with an optional transaction and a running query counter.
 * Callers open the connection, may begin a transaction, which is attached to the shared command,
 * and then call Commit or Rollback to clear it. Dispose closes and releases the connection and
 * command and clears the fields, so later access rebuilds them and reads the connection string
 * again from WebConfig.BlogDbSetting. CreateInstance returns a separate provider with its own
 * connection.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using BeldeRia.Core.Data;
using BeldeRia.Core.Utils;

namespace BeldeRia.Data.SqlServer
{
	/// <summary>
	/// BeldeRia DbProvider SqlServer 实现
	/// </summary>
	public sealed class SqlProvider : IDbProvider, IDisposable
	{
		private string connectionString = null;
		/// <summary>
		/// Only AddQuery raises this counter; nothing here resets it, and Dispose leaves it
		/// unchanged.
		/// </summary>
		private uint queryNum = 0u;
		private IDbConnection connection = null;
		private IDbCommand command = null;
		private IDbDataAdapter dataAdapeter = null;
		private IDbTransaction transaction = null;

		public SqlProvider() { }

		#region 属性
		/// <summary>
		/// 连接字串
		/// </summary>
		public string ConnectionString
		{
            get 
			{
                if (connectionString == null)
                {
                    connectionString = WebConfig.BlogDbSetting;
                }
                return connectionString;
			}
		}
        /// <summary>
        /// 程序运行过程中总共执行次数
        /// </summary>
        public uint QueryNum
        {
            get { return queryNum; }
        }
		/// <summary>
		/// 连接对象
		/// </summary>
		public IDbConnection Connection
		{
			/*
			 当Connection==null时，使用当前ConnectionString新建Connection，否则不建立新的，以节省资源
			 */
			get 
			{
				if (connection == null)
				{
					connection = new SqlConnection(ConnectionString);
				}
				return connection;
			}
		}
		/// <summary>
		/// 命令对象
		/// </summary>
		public IDbCommand Command
		{
			/*
			 当Command==null时，将会新建Command并用当前Connection初始化
			 */
			get 
			{
				if (command == null)
				{
					command = new SqlCommand();
					// The command takes the connection field as it stands at first access, so
					// Connection must be read first, for example through Open, or the command
					// keeps no connection.
					command.Connection = connection;
				}
				return command;
			}
		}
		/// <summary>
		/// 数据适配器
		/// </summary>
		public IDbDataAdapter DataAdapter
		{
			/*
			 * 当DataAdapeter==null时，新建一个DataAdapeter，否则不建立新的，节省资源
			 */
			get 
			{
				if (dataAdapeter == null)
				{
					// The adapter is built on the shared command, which becomes its select command
					// and so shares that command's connection and transaction.
					dataAdapeter = new SqlDataAdapter((SqlCommand)Command);
				}
				return dataAdapeter;
			}
		} 
		#endregion


		#region IDbProvider Members

        public void AddQuery()
		{
            this.queryNum++;
		}
		/// <summary>
		/// 打开连接
		/// </summary>
		public void Open()
		{
            Connection.Open();
		}
		/// <summary>
		/// 关闭连接
		/// </summary>
		public void Close()
		{
            // Only a connection that has already been created is closed, so calling Close before
            // Open does not create one.
            if(connection!=null) Connection.Close();
		}
		/// <summary>
		/// 释放所有资源
		/// </summary>
		public void Dispose()
		{
			Close();
			if (command != null) command.Dispose();
			if (connection != null) connection.Dispose();
            connectionString = null;
			connection = null;
			command = null;
			dataAdapeter = null;
			transaction = null;
			
		}

		public bool IsInTracsaction
		{
			get { return transaction!=null; }
		}

		public void BeginTransaction()
		{
			// SqlConnection.BeginTransaction needs an open connection. The transaction is set on
			// the shared command so that statements run through it join the transaction.
			transaction = Connection.BeginTransaction();
			Command.Transaction = transaction;
		}

		public void BeginTransaction(IsolationLevel level)
		{
			transaction = Connection.BeginTransaction(level);
			Command.Transaction = transaction;
		}

		public void Commit()
		{
			if (transaction == null) 
				throw new Exception("No transaction can Commit.");
			// After the commit, the transaction is disposed and detached from the command, so
			// IsInTracsaction reports false and a new transaction can begin.
			transaction.Commit();
			transaction.Dispose();
			transaction = null;
			command.Transaction = null;
		}

		public void Rollback()
		{
			if (transaction == null) 
				throw new Exception("No transaction can Rollback.");
			transaction.Rollback();
			transaction.Dispose();
			transaction = null;
			command.Transaction = null;
		}
		#endregion

		#region IDbProvider Members


		public IDbProvider CreateInstance()
		{
			return new SqlProvider();
		}

		#endregion
	}
}
