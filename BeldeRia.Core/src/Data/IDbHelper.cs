/*
 * Declares the database helper: it runs SQL through a caller's IDbProvider, builds parameters,
 * generates insert and update SQL from an entity, and maps reader rows onto entities. The SQL
 * builders return parameters through an out array whose type matches the params argument of
 * ExecuteNonQuery, so their output can be passed straight in.
 */
using System.Collections.Generic;
using BeldeRia.Core.Entities;
using System.Data;

namespace BeldeRia.Core.Data
{
    public interface IDbHelper
    {
        #region Sql执行方法和构造参数方法
        int ExecuteNonQuery(IDbProvider provider, string sqlString);

        /// <summary>
        /// With the params form, callers can pass parameters inline or as one array. The overload
        /// without them runs the text alone.
        /// </summary>
        int ExecuteNonQuery(IDbProvider provider, string sqlString, params IDataParameter[] sqlParas);

        object ExecuteScalar(IDbProvider provider, string sqlString);

        object ExecuteScalar(IDbProvider provider, string sqlString, params IDataParameter[] sqlParas);

        /// <summary>
        /// IDataReader is IDisposable, so the caller should close or dispose the returned reader.
        /// </summary>
        IDataReader ExecuteDataReader(IDbProvider provider, string sqlString);

        IDataReader ExecuteDataReader(IDbProvider provider, string sqlString, params IDataParameter[] sqlParas);

        DataTable ExecuteDataTable(IDbProvider provider, string sqlString);

        DataTable ExecuteDataTable(IDbProvider provider, string sqlString, params IDataParameter[] sqlParas);

        IDataParameter CreateParameter(string name);

        IDataParameter CreateParameter(string name, object value);

        IDataParameter CreateParameter(string name, DataType type);

        IDataParameter CreateParameter(string name, DataType type, int size);

        IDataParameter CreateParameter(string name, DataType type, int size, object value);

        IDataParameter CreateParameter(string name, DataType type, object value);
        #endregion

        #region SqlText构造方法
        string CreateInsertSql(IEntity entity, out IDataParameter[] paras);

        string CreateUpdateSql(IEntity entity, out IDataParameter[] paras);
        #endregion

        #region 数据映射方法
        /// <summary>
        /// The new() constraint lets the helper create an EType instance itself.
        /// </summary>
        EType ConvertToEntity<EType>(IDataReader reader) where EType : IEntity, new();

        IList<EType> ConvertToList<EType>(IDataReader reader) where EType : IEntity, new();

        EType ConvertToEntity<EType>(IDataReader reader, string prefix) where EType : IEntity, new();

        IList<EType> ConvertToList<EType>(IDataReader reader, string prefix) where EType : IEntity, new();

        EType ConvertSomeToEntity<EType>(IDataReader reader) where EType : IEntity, new();

        IList<EType> ConvertSomeToList<EType>(IDataReader reader) where EType : IEntity, new();

        EType ConvertSomeToEntity<EType>(IDataReader reader, string prefix) where EType : IEntity, new();

        IList<EType> ConvertSomeToList<EType>(IDataReader reader, string prefix) where EType : IEntity, new();
        #endregion

        #region 实体操作方法
        /// <summary>
        /// Reads or writes an entity property by its name string. The generic form returns the
        /// value typed as VType.
        /// </summary>
        object GetPropertyValue(IEntity entity, string name);

        VType GetPropertyValue<VType>(IEntity entity, string name);

        void SetPropertyValue(IEntity entity, string name, object value);
        #endregion
    }
}
