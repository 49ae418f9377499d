/*
 * Creates the SQLite database file at the path held in Data as one install step, and reports any
 * failure through the result messages instead of throwing it.
 */
using System.Collections.Generic;
using BeldeRia.Core.Utils;
using BeldeRia.Core.Data;
using System;

namespace BeldeRia.Core.Install.Operations
{
    public class SqliteDbCreate : IInstallOperation
    {
        #region IInstallOperation 成员

        public string Name
        {
            get { return CoreResource.install_sqlitedbcreate_name; }
        }

        public string Intro
        {
            get { return CoreResource.install_sqlitedbcreate_intro; }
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

            // Data is turned into a string and mapped to a physical path by Fetch.MapPath before
            // the try block, so an exception there is not turned into a message.
            var file = Fetch.MapPath(Convert.ToString(this.Data));

            try
            {
                // CreateFile makes a new, empty SQLite database file at that path.
                System.Data.SQLite.SQLiteConnection.CreateFile(file);
            }
            catch (Exception e)
            {
                result.Add(e.Message);                
            }

            // Success means no message was recorded.
            return new OperationResult(result.Count > 0 ? false : true, result);
        }

        #endregion
    }
}
