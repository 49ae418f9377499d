/*
 * Bundles the data-access factory used during installation with one provider created from it, so
 * install operations share a single provider that Dispose releases. The parameterless constructor
 * takes the global ProviderManager factory, and the other accepts an explicit one. The provider is
 * created here but not opened.
 */
using System;
using BeldeRia.Core.Data;

namespace BeldeRia.Core.Install
{
    using BeldeRia.Core.Data;
    /// <summary>
    /// 安装上下文，用于安装操作的初始化
    /// </summary>
    public sealed class OperationContext : IDisposable
    {
        /// <summary>
        /// 数据库访问工厂接口
        /// </summary>
        public IFactory DbFactory { get; private set; }

        /// <summary>
        /// 数据提供者
        /// </summary>
        public IDbProvider DbProvider { get; private set; }

        /// <summary>
        /// ctor
        /// </summary>
        public OperationContext()
        {
            this.DbFactory = ProviderManager.Factory;
            this.DbProvider = this.DbFactory.CreateDbProvider();
        }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="factory"></param>
        public OperationContext(IFactory factory)
        {
            this.DbFactory = factory;
            this.DbProvider = this.DbFactory.CreateDbProvider();
        }

        /// <summary>
        /// 释放对象资源
        /// </summary>
        public void Dispose()
        {
            // The null check lets Dispose run without error when no provider was assigned.
            if (DbProvider != null)
                this.DbProvider.Dispose();
        }
    }
}
