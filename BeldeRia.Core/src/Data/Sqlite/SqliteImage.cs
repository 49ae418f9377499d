/*
 * Stores and reads lb_image rows, where typeid links each image to a group in lb_imagetype.
 * Besides working on single rows by id, it counts, lists and deletes a whole group's images by
 * typeid. All SQL runs through SqliteHelper.Instance with the caller's provider. Insert and Update
 * use the helper's SQL-and-parameter builders.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BeldeRia.Core.Entities;
using System.Data.SQLite;

namespace BeldeRia.Core.Data.Sqlite
{
    /// <summary>
    /// Sqlite Image 类
    /// </summary>
    public sealed class SqliteImage : IImage
    {
        #region IImage 成员

        public int Count(IDbProvider provider)
        {
            string sql = "select count([id]) from [lb_image]";
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql));
        }

        public int CountFromTypeID(IDbProvider provider, int typeid)
        {
            // Counts the images in one group. The result is 0 when no image has this typeid.
            string sql = string.Format("select count([id]) from [lb_image] where [typeid]={0}", typeid);
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql));
        }

        public void Insert(IDbProvider provider, lb_image image)
        {
            IDataParameter[] p = null;
            // The helper returns the statement and fills p with its values, and both are passed on
            // together.
            string sql = SqliteHelper.Instance.CreateInsertSql(image, out p);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, p);
        }

        public void Update(IDbProvider provider, lb_image image)
        {
            IDataParameter[] p = null;
            string sql = SqliteHelper.Instance.CreateUpdateSql(image, out p);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, p);
        }

        public void Delete(IDbProvider provider, int id)
        {
            string sql = string.Format("delete from [lb_image] where [id]={0}", id);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        public void DeleteFromTypeID(IDbProvider provider, int typeid)
        {
            // Removes every image of the group in one statement. SqliteImageType.Delete removes
            // only the lb_imagetype row and leaves these image rows in place.
            string sql = string.Format("delete from [lb_image] where [typeid]={0}", typeid);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        public lb_image Get(IDbProvider provider, int id)
        {
            string sql = string.Format("select * from [lb_image] where [id]={0}", id);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToEntity<lb_image>(reader);
            }
        }

        public IList<lb_image> GetFromTypeID(IDbProvider provider, int typeid)
        {
            // Returns the whole group without paging, lowest id first. The list is empty when no
            // image has this typeid.
            string sql = string.Format("select * from [lb_image] where [typeid]={0} order by [id] asc", typeid);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_image>(reader);
            }
        }

        #endregion
    }
}
