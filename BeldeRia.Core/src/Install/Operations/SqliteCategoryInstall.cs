/*
 * Runs one install step that writes the categories held in Data to the database through the
 * context's category data access. Any error message collected along the way marks the step as
 * failed, and exceptions become messages instead of escaping.
 */
using System;
using System.Collections.Generic;
using BeldeRia.Core.Entities;
using BeldeRia.Core.Data;

namespace BeldeRia.Core.Install.Operations
{
    /// <summary>
    /// sqlite数据库分类安装
    /// </summary>
    public class SqliteCategoryInstall : IInstallOperation
    {
        #region IInstallOperation 成员

        public string Name
        {
            get { return CoreResource.install_sqlitecategory_name; }
        }

        public string Intro
        {
            get { return CoreResource.install_sqlitecategory_intro; }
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
                // Data must be a collection of lb_category; otherwise an error message is recorded
                // and the step will report failure.
                if (!(this.Data is ICollection<lb_category>))
                {
                    result.Add(CoreResource.install_sqlitecategory_dataerror);
                }

                var categories = this.Data as ICollection<lb_category>;

                //执行安装过程
                foreach (var entity in categories)
                {
                    // Each category is inserted separately on the context's provider, so an
                    // exception ends the loop and its message is recorded by the catch below.
                    context.DbFactory.Category.Insert(context.DbProvider, entity);
                }
            }
            catch (Exception ex)
            {
                result.Add(ex.Message);
            }

            // Success is true only when no message was collected, and the messages go back with
            // the result.
            return new OperationResult(result.Count > 0 ? false : true, result);
        }

        #endregion
    }
}
