/*
 * Reads and writes rows of the lb_imagetype table, the types that lb_image rows point to through
 * [typeid]. Inserts and updates use SQL and parameters that SqliteHelper generates from the
 * entity. Count, delete and the reads use fixed statements with the integer id formatted in, all
 * run on the caller's provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using BeldeRia.Data;
using BeldeRia.Entity;

namespace BeldeRia.Data.Sqlite
{
    /// <summary>
    /// 图片相册过程
    /// </summary>
    public sealed class SqliteImageType : IImageType
    {
        #region Count
        /// <summary>
        /// 获得图片相册数量
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <returns>图片相册数量</returns>
        public int Count(IDbProvider provider)
        {
            string sql = "select count([id]) from [lb_imagetype]";
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql));
        } 
        #endregion

        #region Insert
        /// <summary>
        /// 插入图片相册
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="type">图片相册业务实体</param>
        public void Insert(IDbProvider provider, lb_imagetype type)
        {
            IDataParameter[] paramters = null;
            // The helper builds the insert and returns its parameters through the out argument for
            // ExecuteNonQuery.
            string sql = SqliteHelper.Instance.CreateInsertSql(type, out paramters);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, paramters);
        } 
        #endregion

        #region Update

        /// <summary>
        /// 更新图片相册
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="type">图片相册业务实体</param>
        public void Update(IDbProvider provider, lb_imagetype type)
        {
            IDataParameter[] paramters = null;
            string sql = SqliteHelper.Instance.CreateUpdateSql(type, out paramters);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, paramters);
        } 
        #endregion

        #region Delete
        /// <summary>
        /// 删除图片相册
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="id">ID</param>
        public void Delete(IDbProvider provider, int id)
        {
            // Deletes only the type row; images with this [typeid] stay in lb_image unless
            // SqliteImage.DeleteFromTypeID is also called.
            string sql = string.Format("delete from [lb_imagetype] where [id]={0}", id);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }
        #endregion

        #region Get
        /// <summary>
        /// 获得图片相册
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="id">图片相册ID</param>
        /// <returns>图片相册业务实体</returns>
        public lb_imagetype Get(IDbProvider provider, int id)
        {
            string sql = string.Format("select * from [lb_imagetype] where [id]={0}", id);
            // The reader is disposed by the using block after ConvertToEntity builds the entity.
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToEntity<lb_imagetype>(reader);
            }
        }

        /// <summary>
        /// 获得图片相册
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <returns>图片相册业务实体列表</returns>
        public IList<lb_imagetype> Get(IDbProvider provider)
        {
            // Lists every type with the lowest id first, without paging.
            string sql = "select * from [lb_imagetype] order by [id] asc";
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_imagetype>(reader);
            }
        } 
        #endregion
    }
}
