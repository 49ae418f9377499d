using System;
using System.Data;

namespace BeldeRia.Data {

	/// <summary>
	/// ADO.NET数据库对象的接口。抽象驱动接口
	/// </summary>
	public interface IDbProvider : IDisposable {

		/// <summary>
		/// 数据库连接字符串
		/// </summary>
		string ConnectionString { get; }

		/// <summary>
		/// 查询总数计
		/// </summary>
		uint QueryNum { get; }

		/// <summary>
		/// 数据库连接对象
		/// </summary>
		IDbConnection Connection { get; }

		/// <summary>
		/// sql命令对象
		/// </summary>
		IDbCommand Command { get; }

		/// <summary>
		/// sql数据适配器
		/// </summary>
		IDbDataAdapter DataAdapter { get; }

		/// <summary>
		/// 累计一次查询
		/// </summary>
		void AddQuery();

		/// <summary>
		/// 打开数据库连接
		/// </summary>
		void Open();

		/// <summary>
		/// 关闭数据库连接
		/// </summary>
		void Close();

		/// <summary>
		/// 正在使用事务
		/// </summary>
		bool IsInTracsaction { get; }

		/// <summary>
		/// 开启事务
		/// </summary>
		void BeginTransaction();

		/// <summary>
		/// 事务开启
		/// </summary>
		/// <param name="level">事务级别</param>
		void BeginTransaction(IsolationLevel level);

		/// <summary>
		/// 提交事务
		/// </summary>
		void Commit();

		/// <summary>
		/// 回滚事务
		/// </summary>
		void Rollback();

		/// <summary>
		/// 创建一个新的连接实例
		/// </summary>
		IDbProvider CreateInstance();
	}
}
