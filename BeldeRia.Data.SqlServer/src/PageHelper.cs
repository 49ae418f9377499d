/*
 * Builds SQL Server paging queries as plain strings, using TOP for the first page and, for later
 * pages, a NOT IN subquery that excludes the keys of all earlier pages. BuildSQL adds the "Order
 * By" keyword itself and treats null or empty arguments as absent. BuildPageSql expects the caller
 * to pass the whole ordering clause and treats only empty strings as absent. Its shorter overloads
 * pass empty strings for the missing arguments so those defaults apply. Both methods rely on the
 * key column being unique and on the same ordering being used inside and outside the subquery.
 */
using System;
namespace BeldeRia.Data.SqlServer
{
	/// <summary>
	/// 分页帮助类，用于构造分页Sql语句
	/// </summary>
	public static class PageHelper
	{
		/// <summary>
		/// 根据条件构造分页查询Sql
		/// </summary>
		/// <param name="pageSize">页大小</param>
		/// <param name="currentPage">当前页号</param>
		/// <param name="fldName">查询字段名</param>
		/// <param name="tableName">表或试图名</param>
		/// <param name="strWhere">Sql的where查询条件</param>
		/// <param name="keyId">唯一主键列</param>
		/// <param name="order">排序方式</param>
		/// <returns>分页Sql</returns>
		public static string BuildSQL(int pageSize, int currentPage, string fldName, string tableName, string strWhere, string keyId, string order)
		{
			string strSQL = String.Empty;
			string whereString = String.Empty;
			string andString = String.Empty;
			string strOrder = String.Empty;
			// With no field list or key column given, all columns and a column named ID are used.
			string strfldName = "*";
			string strkeyId = "ID";

			if (!String.IsNullOrEmpty(strWhere))
			{
				// The condition is kept in two forms: after WHERE for the first page and the inner
				// query, and after AND so that it joins the outer NOT IN filter.
				whereString = " Where " + strWhere;
				andString = " AND " + strWhere;
			}
			if (!String.IsNullOrEmpty(keyId))
				strkeyId = keyId;
			if (!String.IsNullOrEmpty(order))
				strOrder = " Order By " + order;
			if (!String.IsNullOrEmpty(fldName))
				strfldName = fldName;

			// A currentPage of 0 or less is treated as page 1. Example: pageSize 10 and
			// currentPage 3 make the inner query take the TOP 20 keys, and the outer query returns
			// the next 10 rows that match the same condition and order.
			if (currentPage <= 1)
				strSQL = String.Format("Select TOP {0} {1} From {2}{3}{4}", pageSize, strfldName, tableName, whereString, strOrder);
			else
				strSQL = String.Format("Select TOP {0} {1} From {2} Where ({3} NOT IN (Select TOP {4} {3} From {2} {5}{7})){6}{7}", pageSize, strfldName, tableName, strkeyId, (pageSize * (currentPage - 1)), whereString, andString, strOrder);
			return strSQL;
		}

		/// <summary>
		/// 构造sql查询语句
		/// </summary>
		/// <param name="pageSize">页大小</param>
		/// <param name="currentPage">当前页码</param>
		/// <param name="fldName">字段名</param>
		/// <param name="tableName">表名</param>
		/// <param name="strWhere">查询条件</param>
		/// <param name="KeyID">id</param>
		/// <param name="order">排序字段</param>
		/// <returns>构造的查询语句</returns>
		public static string BuildPageSql(int pageSize, int currentPage, string fldName, string tableName, string strWhere, string KeyID, string order)
		{
			string strSQL = null;
			string whereString = "";
			string andString = "";
			string strOrder = "";
			// Only exact empty strings select the defaults here, and null is not tested for,
			// unlike BuildSQL.
			if (strWhere != string.Empty)
			{
				whereString = " Where " + strWhere;
				andString = " And ";
			}
			if (KeyID == string.Empty)
				KeyID = "[ID]";
			if (fldName == string.Empty)
				fldName = "*";
			// The order text is used verbatim, so it must carry its own "order by" keyword, as in
			// "order by [id] desc", or be empty.
			strOrder = order;

			if (currentPage <= 1)
				strSQL = "Select Top " + pageSize.ToString() + " " + fldName + " From " + tableName + " " + whereString + strOrder;
			else
				strSQL = "Select Top " + pageSize.ToString() + " " + fldName + " From " + tableName + " Where (" + KeyID + " Not in (Select Top " + (pageSize * (currentPage - 1)).ToString() + " " + KeyID + " From " + tableName + whereString + strOrder + "))" + andString + strWhere + strOrder;
			return strSQL;
		}

		public static string BuildPageSql(int pageSize, int currentPage, string tableName)
		{
			// The empty strings make the main overload fall back to all columns, key [ID], no
			// condition and no ordering.
			return BuildPageSql(pageSize, currentPage, "", tableName, "", "", "");
		}

		public static string BuildPageSql(int pageSize, int currentPage, string tableName, string order)
		{
			return BuildPageSql(pageSize, currentPage, "", tableName, "", "", order);
		}

		public static string BuildPageSql(int pageSize, int currentPage, string tableName, string strWhere, string order)
		{
			return BuildPageSql(pageSize, currentPage, "", tableName, strWhere, "", order);
		}

		public static string BuildPageSql(int pageSize, int currentPage, string tableName, string strWhere, string KeyID, string order)
		{
			return BuildPageSql(pageSize, currentPage, "", tableName, strWhere, KeyID, order);
		}

	}
}
