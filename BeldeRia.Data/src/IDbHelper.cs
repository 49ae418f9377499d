using System.Collections.Generic;
using System.Data;
using BeldeRia.Entity;

namespace BeldeRia.Data {
	/// <summary>
	/// 数据库运行帮助类。非常重要的类，将IDataReader和DataTable对象自动组合成实体列表，以及实体对象的属性赋值与取值
	/// </summary>
	public interface IDbHelper {

		/// <summary>
		/// 运行非查询sql语句
		/// 如：insert、delete、update
		/// </summary>
		int ExecuteNonQuery(IDbProvider provider, string sqlString);

		/// <summary>
		/// 运行非查询sql语句
		/// 如：insert、delete、update
		/// </summary>
		int ExecuteNonQuery(IDbProvider provider, string sqlString, params IDataParameter[] sqlParas);

		/// <summary>
		/// 运行单值查询的sql语句
		/// </summary>
		object ExecuteScalar(IDbProvider provider, string sqlString);

		/// <summary>
		/// 运行单值查询的sql语句
		/// </summary>
		object ExecuteScalar(IDbProvider provider, string sqlString, params IDataParameter[] sqlParas);

		/// <summary>
		/// 运行范围查询的sql语句
		/// </summary>
		IDataReader ExecuteDataReader(IDbProvider provider, string sqlString);

		/// <summary>
		/// 运行范围查询的sql语句
		/// </summary>
		IDataReader ExecuteDataReader(IDbProvider provider, string sqlString, params IDataParameter[] sqlParas);

		/// <summary>
		/// 运行范围查询的sql语句
		/// </summary>
		DataTable ExecuteDataTable(IDbProvider provider, string sqlString);

		/// <summary>
		/// 运行范围查询的sql语句
		/// </summary>
		DataTable ExecuteDataTable(IDbProvider provider, string sqlString, params IDataParameter[] sqlParas);

		/// <summary>
		/// 创建参数
		/// </summary>
		/// <param name="name">参数名</param>
		IDataParameter CreateParameter(string name);
      
        /// <summary>
        /// 创建参数
        /// </summary>
        /// <param name="name">参数名</param>
        /// <param name="value">参数值</param>
        IDataParameter CreateParameter(string name, object value);
      
        /// <summary>
        /// 创建参数
        /// </summary>
        /// <param name="name">参数名</param>
        /// <param name="type">参数类型</param>
        IDataParameter CreateParameter(string name, DataType type);
      
        /// <summary>
        /// 创建参数
        /// </summary>
        /// <param name="name">参数名</param>
        /// <param name="type">参数类型</param>
        /// <param name="size">参数大小</param>
        IDataParameter CreateParameter(string name, DataType type, int size);
      
        /// <summary>
        /// 创建参数
        /// </summary>
        /// <param name="name">参数名</param>
        /// <param name="type">参数类型</param>
        /// <param name="size">参数大小</param>
        /// <param name="value">参数值</param>
        IDataParameter CreateParameter(string name, DataType type, int size, object value);

        /// <summary>
        /// 创建参数
        /// </summary>
        /// <param name="name">参数名</param>
        /// <param name="type">参数类型</param>
        /// <param name="value">参数值</param>
        IDataParameter CreateParameter(string name, DataType type, object value);

        /// <summary>
        /// 获取一条数据的insert语句及参数
        /// </summary>
        string CreateInsertSql(IEntity entity, out IDataParameter[] paras);

        /// <summary>
        /// 获取一条数据的update语句及参数
        /// </summary>
        string CreateUpdateSql(IEntity entity, out IDataParameter[] paras);

        /// <summary>
        /// 将当前记录转换为实体
        /// </summary>
        EType ConvertToEntity<EType>(IDataReader reader);

        /// <summary>
        /// 转换一组记录为实体列表
        /// </summary>
        /// <typeparam name="EType">实体类型</typeparam>
        IList<EType> ConvertToList<EType>(IDataReader reader);

        /// <summary>
        /// 将当前记录转换为实体
        /// </summary>
        /// <param name="prefix">字段前缀</param>
        EType ConvertToEntity<EType>(IDataReader reader, string prefix);

        /// <summary>
        /// 转换一组记录为实体列表
        /// </summary>
        /// <typeparam name="EType">实体类型</typeparam>
        /// <param name="prefix">字段前缀</param>
        IList<EType> ConvertToList<EType>(IDataReader reader, string prefix);

        /// <summary>
        /// 将当前记录部分列转换为实体
        /// </summary>
        EType ConvertSomeToEntity<EType>(IDataReader reader);

        /// <summary>
        /// 转换一组记录部分列为实体列表
        /// </summary>
        /// <typeparam name="EType">实体类型</typeparam>
        IList<EType> ConvertSomeToList<EType>(IDataReader reader);

        /// <summary>
        /// 将当前记录部分列转换为实体
        /// </summary>
        /// <param name="prefix">字段前缀</param>
        EType ConvertSomeToEntity<EType>(IDataReader reader, string prefix);

        /// <summary>
        /// 转换一组记录部分列为实体列表
        /// </summary>
        /// <typeparam name="EType">实体类型</typeparam>
        /// <param name="prefix">字段前缀</param>
        IList<EType> ConvertSomeToList<EType>(IDataReader reader, string prefix);

        /// <summary>
        /// 获取实体某属性值
        /// </summary>
        /// <param name="entity">实体</param>
        /// <param name="name">属性名</param>
        object GetPropertyValue(IEntity entity, string name);

        /// <summary>
        /// 获取实体某属性值
        /// </summary>
        /// <typeparam name="VType">属性值类型</typeparam>
        /// <param name="entity">实体</param>
        /// <param name="name">属性名</param>
        VType GetPropertyValue<VType>(IEntity entity, string name);

        /// <summary>
        /// 设置实体某属性值
        /// </summary>
        /// <param name="entity">实体</param>
        /// <param name="name">属性名</param>
        /// <param name="value">属性值</param>
        void SetPropertyValue(IEntity entity, string name, object value);
	}
}
