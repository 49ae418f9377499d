/*
 * Stores image groups in lb_imagetype, which SqliteImage refers to by typeid. It counts groups,
 * inserts and updates them through the helper's parameterised builders, deletes or fetches one by
 * id, and lists all of them.
 */
using System;
using System.Collections.Generic;
using BeldeRia.Core.Entities;
using System.Data;

namespace BeldeRia.Core.Data.Sqlite
{
    /// <summary>
    /// Sqlite ImageType 类
    /// </summary>
    public sealed class SqliteImageType : IImageType
    {
        #region IImageType 成员

        public int Count(IDbProvider provider)
        {
            string sql = "select count([id]) from [lb_imagetype]";
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql));
        }

        public void Insert(IDbProvider provider, lb_imagetype type)
        {
            IDataParameter[] p = null;
            // The helper returns the statement and fills p with its values, and both go to
            // ExecuteNonQuery together.
            string sql = SqliteHelper.Instance.CreateInsertSql(type, out p);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, p);
        }

        public void Update(IDbProvider provider, lb_imagetype type)
        {
            IDataParameter[] p = null;
            string sql = SqliteHelper.Instance.CreateUpdateSql(type, out p);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, p);
        }

        public void Delete(IDbProvider provider, int id)
        {
            // Only the group row is removed. Images whose typeid points to it are removed only by
            // SqliteImage.DeleteFromTypeID.
            string sql = string.Format("delete from [lb_imagetype] where [id]={0}", id);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        public lb_imagetype Get(IDbProvider provider, int id)
        {
            string sql = string.Format("select * from [lb_imagetype] where [id]={0}", id);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToEntity<lb_imagetype>(reader);
            }
        }

        public IList<lb_imagetype> Get(IDbProvider provider)
        {
            // Returns every group, lowest id first, with no paging.
            string sql = "select * from [lb_imagetype] order by [id] asc";
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_imagetype>(reader);
            }
        }

        #endregion
    }
}
