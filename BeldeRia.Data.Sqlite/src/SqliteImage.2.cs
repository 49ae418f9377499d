/*
 * Reads and writes rows of the lb_image table, either one image by id or all images of one type
 * through the [typeid] column. Inserts and updates let SqliteHelper build the statement and
 * parameters. Counts, deletes and reads format integer keys straight into the SQL and run it on
 * the provider the caller passes. Readers are opened in using blocks, so each is disposed after it
 * is converted to entities.
 */
using System;
using System.Data;
using System.Collections.Generic;
using BeldeRia.Data;
using BeldeRia.Entity;

namespace BeldeRia.Data.Sqlite
{
    /// <summary>
    /// 图片过程的实现
    /// </summary>
    public sealed class SqliteImage : IImage
    {
        #region Count
        /// <summary>
        /// 获得图片数量
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <returns>图片数量</returns>
        public int Count(IDbProvider provider)
        {
            string sql = "select count([id]) from [lb_image]";
            // Counts every image regardless of type.
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql));
        }

        /// <summary>
        /// 获得图片数量
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="typeid">类型ID</param>
        /// <returns>图片数量</returns>
        public int CountFromTypeID(IDbProvider provider, int typeid)
        {
            // Counts only images whose [typeid] equals typeid; a type with no images gives 0.
            string sql = string.Format("select count([id]) from [lb_image] where [typeid]={0}", typeid);
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql));
        }
        #endregion

        #region Insert
        /// <summary>
        /// 插入图片信息
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="image">图片业务实体</param>
        public void Insert(IDbProvider provider, lb_image image)
        {
            IDataParameter[] parameters = null;
            // The helper generates the insert and fills parameters through the out argument; both
            // go to ExecuteNonQuery together.
            string sql = SqliteHelper.Instance.CreateInsertSql(image, out parameters);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, parameters);
        }
        #endregion

        #region Update
        /// <summary>
        /// 更新图片信息
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="image">图片业务实体</param>
        public void Update(IDbProvider provider, lb_image image)
        {
            IDataParameter[] parameters = null;
            string sql = SqliteHelper.Instance.CreateUpdateSql(image, out parameters);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, parameters);
        }
        #endregion

        #region Delete
        /// <summary>
        /// 删除图片信息
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="id">图片ID</param>
        public void Delete(IDbProvider provider, int id)
        {
            string sql = string.Format("delete from [lb_image] where [id]={0}", id);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        /// <summary>
        /// 删除图片信息
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="typeid">类型ID</param>
        public void DeleteFromTypeID(IDbProvider provider, int typeid)
        {
            // Removes all images of the type in one statement; the lb_imagetype row itself is
            // removed separately by SqliteImageType.Delete.
            string sql = string.Format("delete from [lb_image] where [typeid]={0}", typeid);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }
        #endregion

        #region Get
        /// <summary>
        /// 获得图片信息
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="id">图片ID</param>
        /// <returns>图片业务实体</returns>
        public lb_image Get(IDbProvider provider, int id)
        {
            // Reads one image by its own id; the reader is disposed when the using block ends.
            string sql = string.Format("select * from [lb_image] where [id]={0}", id);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToEntity<lb_image>(reader);
            }
        }

        /// <summary>
        /// 获得图片信息
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="typeid">类型ID</param>
        /// <returns>图片业务实体列表</returns>
        public IList<lb_image> GetFromTypeID(IDbProvider provider, int typeid)
        {
            // Images of one type are listed with the lowest id first, with no paging.
            string sql = string.Format("select * from [lb_image] where [typeid]={0} order by [id] asc", typeid);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_image>(reader);
            }
        }
        #endregion
    }
}
