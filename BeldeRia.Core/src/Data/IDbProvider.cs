using System;
using System.Data;

namespace BeldeRia.Core.Data
{
    /// <summary>
    /// 数据提供程序接口
    /// </summary>
    public interface IDbProvider : IDisposable
    {
        #region 属性
        /// <summary>
        /// 连接字符串
        /// </summary>
        string ConnectionString { get; }

        /// <summary>
        /// 执行SQL语句数量
        /// </summary>
        uint QueryNum { get; }

        /// <summary>
        /// 数据库链接
        /// </summary>
        IDbConnection Connection { get; }

        /// <summary>
        /// 执行命令
        /// </summary>
        IDbCommand Command { get; }

        /// <summary>
        /// 数据库适配器
        /// </summary>
        IDbDataAdapter DataAdapter { get; }
        #endregion

        #region 方法
        /// <summary>
        /// 添加执行SQL语句计数
        /// </summary>
        void AddQuery();

        /// <summary>
        /// 打开数据库
        /// </summary>
        void Open();

        /// <summary>
        /// 关闭数据库
        /// </summary>
        void Close();

        /// <summary>
        /// 是否处于事务中
        /// </summary>
        bool IsInTracsaction { get; }

        /// <summary>
        /// 开启事务(默认级别)
        /// </summary>
        void BeginTransaction();

        /// <summary>
        /// 开启事务
        /// </summary>
        void BeginTransaction(IsolationLevel level);

        /// <summary>
        /// 提交事务
        /// </summary>
        void Commit();

        /// <summary>
        /// 回滚事务
        /// </summary>
        void Rollback();

        IDbProvider CreateInstance();
        #endregion
    }
}
