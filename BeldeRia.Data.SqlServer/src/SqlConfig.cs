/*
 * Stores and loads the site configuration row in [lb_config], building the insert and update SQL
 * from the entity with SqlHelper.
 */
using System.Data;
using BeldeRia.Core.Entities;
using BeldeRia.Core.Data;

namespace BeldeRia.Data.SqlServer
{
	public sealed class SqlConfig : IConfig
	{
		public void Insert(IDbProvider provider, lb_config config)
		{
			IDataParameter[] pars = null;
			string sql = SqlHelper.Instance.CreateInsertSql(config, out pars);

			SqlHelper.Instance.ExecuteNonQuery(provider, sql, pars);
		}

		public void Update(IDbProvider provider, lb_config config)
		{
			IDataParameter[] pars = null;
			string sql = SqlHelper.Instance.CreateUpdateSql(config, out pars);

			SqlHelper.Instance.ExecuteNonQuery(provider, sql, pars);
		}

		public lb_config Get(IDbProvider provider)
		{
			// Only the lowest-id row is read, even when the table holds several.
			string sql = "select top 1 * from [lb_config] order by [id] asc";

			using (IDataReader idr = SqlHelper.Instance.ExecuteDataReader(provider, sql))
			{
				return SqlHelper.Instance.ConvertToEntity<lb_config>(idr);
			}
		}
	}
}
