/*
 * Stores and reads category rows in the SQLite table lb_category for whichever provider is passed
 * in, sending every statement through the shared SqliteHelper instance. Insert and Update let the
 * helper build the SQL and its parameters from the entity, while the other methods write their SQL
 * text directly.
 */
using System.Collections.Generic;
using BeldeRia.Core.Entities;

namespace BeldeRia.Core.Data.Sqlite
{
    public sealed class SqliteCategory:ICategory
    {
        #region ICategory 成员

        public int Count(IDbProvider provider)
        {
            var sql = "select count([id]) from [lb_category]";
            // ExecuteScalar returns an object, which Convert.ToInt32 turns into the row count.
            return System.Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql));
        }

        public void Insert(IDbProvider provider, BeldeRia.Core.Entities.lb_category category)
        {
            System.Data.IDataParameter[] DataParamList = null;
            // The helper fills DataParamList through the out parameter, and that same array must
            // go with the SQL to ExecuteNonQuery.
            var sql = SqliteHelper.Instance.CreateInsertSql(category, out DataParamList);

            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, DataParamList);
        }

        public void Update(IDbProvider provider, BeldeRia.Core.Entities.lb_category category)
        {
            System.Data.IDataParameter[] DataParamList = null;
            var sql = SqliteHelper.Instance.CreateUpdateSql(category, out DataParamList);

            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, DataParamList);
        }

        public void Delete(IDbProvider provider, int id)
        {
            // The integer id is formatted straight into the statement text rather than passed as a
            // parameter.
            var sql = string.Format("delete from [lb_category] where [id]={0}", id);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        public BeldeRia.Core.Entities.lb_category Get(IDbProvider provider, int id)
        {
            var sql = string.Format("select * from [lb_category] where [id]={0}", id);
            // The using block disposes the reader once the entity is built, so the conversion must
            // finish inside the block.
            using (System.Data.IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToEntity<BeldeRia.Core.Entities.lb_category>(reader);
            }
        }

        public IList<BeldeRia.Core.Entities.lb_category> Get(IDbProvider provider)
        {
            // Rows come back by ascending order value, and rows with the same order value come
            // highest id first; e.g. orders 1, 1, 2 with ids 3, 5, 4 give ids 5, 3, 4.
            var sql = "select * from [lb_category] order by [order] asc, [id] desc";
            using (System.Data.IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToList<BeldeRia.Core.Entities.lb_category>(reader);
            }
        }

        #endregion
    }
}
