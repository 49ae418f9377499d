/*
 * Stores and reads lb_visiter visitor records through SqlHelper on an IDbProvider supplied by the
 * caller. Rows are only inserted and deleted here, never updated. Deletion works by id or by a
 * [posttime] range. Reads return one row by id or a page of rows, newest id first, built with
 * PageHelper.BuildPageSql.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Globalization;

using BeldeRia.Core.Data;
using BeldeRia.Core.Entities;

namespace BeldeRia.Data.SqlServer
{
    /// <summary>
    /// BeldeRia 访客记录数据库访问组件
    /// </summary>
    public sealed class SqlVisiter : IVisiter
    {
        #region IVisiter 成员

        public int Count(IDbProvider provider)
        {
            string sql = "select count([id]) from [lb_visiter]";
            return Convert.ToInt32(SqlHelper.Instance.ExecuteScalar(provider, sql));
        }

        public void Insert(IDbProvider provider, lb_visiter visiter)
        {
            IDataParameter[] parameter;
            string sql = SqlHelper.Instance.CreateInsertSql(visiter, out parameter);
            SqlHelper.Instance.ExecuteNonQuery(provider, sql, parameter);
        }

        public void Delete(IDbProvider provider, int id)
        {
            string sql = string.Format("delete from [lb_visiter] where [id]={0}",id);
            SqlHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        public void Delete(IDbProvider provider, DateTime startTime, DateTime endTime)
        {
            // The invariant culture and the ISO-style pattern keep the date literal readable by
            // SQL Server regardless of its language setting. BETWEEN is inclusive, so a visit
            // stamped exactly at startTime or endTime is removed.
            string sql = string.Format(CultureInfo.InvariantCulture, "delete from [lb_visiter] where [posttime] between '{0:yyyy-MM-ddTHH:mm:ss.fff}' and '{1:yyyy-MM-ddTHH:mm:ss.fff}'", startTime, endTime);
            SqlHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        public lb_visiter Get(IDbProvider provider, int id)
        {
            string sql = string.Format("select * from [lb_visiter] where [id]={0}", id);
            using (IDataReader reader = SqlHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqlHelper.Instance.ConvertToEntity<lb_visiter>(reader);
            }
        }

        public IList<lb_visiter> Get(IDbProvider provider, int pageSize, int currentPage)
        {
            // Page numbers below 1 are read as the first page.
            if (currentPage < 1) currentPage = 1;
            // Example: pageSize 50 and currentPage 3 exclude the 100 highest ids and return the
            // next 50 rows.
            string sql = PageHelper.BuildPageSql(pageSize, currentPage, "*", "[lb_visiter]", string.Empty, "[id]", "order by [id] desc");
            using (IDataReader reader = SqlHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqlHelper.Instance.ConvertToList<lb_visiter>(reader);
            }
        }

        #endregion
    }
}
