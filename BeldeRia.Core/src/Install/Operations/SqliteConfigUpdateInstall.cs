/*
 * Holds two install steps that write the single lb_config entity held in Data:
 * SqliteConfigUpdateInstall updates the stored configuration and SqliteConfigInstall inserts it.
 * Both collect error and exception messages in a list and report success only when that list stays
 * empty, so neither throws to the caller.
 */
using System;
using System.Collections.Generic;
using BeldeRia.Core.Entities;
using BeldeRia.Core.Data;

namespace BeldeRia.Core.Install.Operations
{
    /// <summary>
    /// SQLiteConfigUpdate实体
    /// </summary>
    public class SqliteConfigUpdateInstall : IInstallOperation
    {
        #region IInstallOperation 成员

        public string Name
        {
            get { return CoreResource.install_sqliteconfigupdate_name; }
        }

        public string Intro
        {
            get { return CoreResource.install_sqlitedatatablecreate_intro; }
        }

        public object Data
        {
            get;
            set;
        }

        /// <summary>
        /// 执行
        /// </summary>
        /// <returns></returns>
        public OperationResult Execute(OperationContext context)
        {
            var result = new List<string>();

            try
            {
                // Data has to be an lb_config; any other value, including null, records the data
                // error message.
                if (!(this.Data is lb_config))
                {
                    result.Add(CoreResource.install_sqliteconfigupdate_dataerror);
                }

                // The entity is then passed to the factory's config Update on the context's
                // provider.
                var entity = this.Data as lb_config;

                //执行安装过程
                context.DbFactory.Config.Update(context.DbProvider, entity);
            }
            catch (Exception ex)
            {
                // Exceptions from the database call are turned into messages rather than thrown to
                // the caller.
                result.Add(ex.Message);
            }

            // The step succeeds only if no message was recorded; e.g. a wrong Data type alone
            // already makes it false.
            return new OperationResult(result.Count > 0 ? false : true, result);
        }

        #endregion
    }

    /// <summary>
    /// SQLite安装config实体
    /// </summary>
    public class SqliteConfigInstall : IInstallOperation
    {
        #region IInstallOperation 成员

        public string Name
        {
            get { return CoreResource.install_sqliteconfig_name; }
        }

        public string Intro
        {
            get { return CoreResource.install_sqliteconfig_intro; }
        }

        public object Data
        {
            get;
            set;
        }

        /// <summary>
        /// 执行
        /// </summary>
        /// <returns></returns>
        public OperationResult Execute(OperationContext context)
        {
            var result = new List<string>();

            try
            {
                // Same type check as the update step, but with its own error message.
                if (!(this.Data is lb_config))
                {
                    result.Add(CoreResource.install_sqliteerror_configdata);
                }

                // Here the entity goes to the config Insert, adding a new row instead of changing
                // an existing one.
                var entity = this.Data as lb_config;

                //执行安装过程
                context.DbFactory.Config.Insert(context.DbProvider, entity);
            }
            catch (Exception ex)
            {
                result.Add(ex.Message);
            }

            // Success again means the message list stayed empty.
            return new OperationResult(result.Count > 0 ? false : true, result);
        }

        #endregion
    }
}
