/*
 * Manages lb_usertype rows through SqlHelper on the IDbProvider passed in: count, insert, update,
 * delete by id, a single lookup and a full list. Inserts and updates send parameterised SQL that
 * SqlHelper generates from the entity. Deletes and single reads put the integer id into the
 * statement text, and the list comes back in ascending id order. Each data reader is disposed by
 * its using block once the entity or list has been built from it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BeldeRia.Core.Data;
using BeldeRia.Core.Entities;

namespace BeldeRia.Data.SqlServer
{
    public sealed class SqlUserType : IUserType
    {
        #region IUserType Members

        public int Count(IDbProvider provider)
        {
            string sql = "select count([id]) from [lb_usertype]";
            // The count is read as a scalar and turned into an int by Convert.ToInt32.
            return Convert.ToInt32(SqlHelper.Instance.ExecuteScalar(provider, sql));
        }

        public void Insert(IDbProvider provider, lb_usertype type)
        {
            IDataParameter[] parameters;
            string sql = SqlHelper.Instance.CreateInsertSql(type, out parameters);
            SqlHelper.Instance.ExecuteNonQuery(provider, sql, parameters);
        }

        public void Update(IDbProvider provider, lb_usertype type)
        {
            IDataParameter[] parameters;
            string sql = SqlHelper.Instance.CreateUpdateSql(type, out parameters);
            SqlHelper.Instance.ExecuteNonQuery(provider, sql, parameters);
        }

        public void Delete(IDbProvider provider, int id)
        {
            // The id is an int formatted into the text, so the statement removes at most the rows
            // whose [id] equals it.
            string sql = string.Format("delete from [lb_usertype] where [id]={0}", id);
            SqlHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        public lb_usertype Get(IDbProvider provider, int id)
        {
            string sql = string.Format("select * from [lb_usertype] where [id]={0}", id);
            using (IDataReader reader = SqlHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqlHelper.Instance.ConvertToEntity<lb_usertype>(reader);
            }
        }

        public IList<lb_usertype> Get(IDbProvider provider)
        {
            // Ascending id puts the lowest id first.
            string sql = "select * from [lb_usertype] order by [id] asc";
            using (IDataReader reader = SqlHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqlHelper.Instance.ConvertToList<lb_usertype>(reader);
            }
        }
        #endregion
    }
}
