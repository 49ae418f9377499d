/*
 * Acts as the single shared gateway between the table classes and SQLite. It runs SQL on a
 * provider's one reused command, creates typed SQLiteParameter objects, generates insert and
 * update statements from an entity's table and column attributes, and maps reader rows back onto
 * entity properties. Every execute method overwrites the command text and clears the old
 * parameters, so a reader from one call must be finished before the next statement runs on the
 * same provider. Metadata lookups come from BaseEntityHelper, and property access goes through
 * FastPropertyInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SQLite;

using BeldeRia.Data;
using BeldeRia.Entity;
using BeldeRia.Entity.Reflection;

namespace BeldeRia.Data.Sqlite {
    /// <summary>
    /// Sqlite数据库助手
    /// </summary>
    public sealed class SqliteHelper : BaseEntityHelper, IDbHelper {
        #region 缓存
        /// <summary>
        /// Cached instance handed out by Instance; it is created the first time Instance is read.
        /// </summary>
        private static SqliteHelper instance = null;
        #endregion
        /// <summary>
        /// 获取实例
        /// </summary>
        public static SqliteHelper Instance {
            get {
                if (instance == null) {
                    instance = new SqliteHelper();
                }
                return instance;
            }
        }

        #region IDbHelper 成员
        /// <summary>
        /// 执行非查询语句
        /// </summary>
        /// <param name="sqlString">sql语句</param>
        public int ExecuteNonQuery(IDbProvider provider, string sqlString) {
            // Delegates with no parameters; the full overload still clears whatever the previous
            // statement left on the command.
            return this.ExecuteNonQuery(provider, sqlString, null);
        }
        /// <summary>
        /// 执行非查询语句
        /// </summary>
        /// <param name="sqlString">sql语句</param>
        /// <param name="sqlParas">sql参数</param>
        public int ExecuteNonQuery(IDbProvider provider, string sqlString, params IDataParameter[] sqlParas) {
            // Every execute overload follows the same sequence: set the text, clear stale
            // parameters, add the new ones, count the statement, then run it.
            provider.Command.CommandText = sqlString;

            // Clearing is needed because the provider's command object is shared; otherwise
            // parameters from an earlier insert or update would stay attached.
            provider.Command.Parameters.Clear();
            if (sqlParas != null) provider.Command.Parameters.AddRange(sqlParas);
            provider.AddQuery();

            // Returns the affected-row count reported by the driver.
            return provider.Command.ExecuteNonQuery();
        }
        /// <summary>
        /// 执行带标量结果的语句
        /// </summary>
        /// <param name="sqlString">sql语句</param>
        public object ExecuteScalar(IDbProvider provider, string sqlString) {
            return this.ExecuteScalar(provider, sqlString, null);
        }
        /// <summary>
        /// 执行带标量结果的语句
        /// </summary>
        /// <param name="sqlString">sql语句</param>
        /// <param name="sqlParas">sql参数</param>
        public object ExecuteScalar(IDbProvider provider, string sqlString, params IDataParameter[] sqlParas) {
            provider.Command.CommandText = sqlString;

            provider.Command.Parameters.Clear();
            if (sqlParas != null) provider.Command.Parameters.AddRange(sqlParas);
            provider.AddQuery();

            // Returns the first column of the first row, for example the single value of a
            // count([id]) query.
            return provider.Command.ExecuteScalar();
        }
        /// <summary>
        /// 执行DataReader
        /// </summary>
        /// <param name="sqlString">sql语句</param>
        public IDataReader ExecuteDataReader(IDbProvider provider, string sqlString) {
            return this.ExecuteDataReader(provider, sqlString, null);
        }
        /// <summary>
        /// 执行DataReader
        /// </summary>
        /// <param name="sqlString">sql语句</param>
        /// <param name="sqlParas">sql参数</param>
        public IDataReader ExecuteDataReader(IDbProvider provider, string sqlString, params IDataParameter[] sqlParas) {
            provider.Command.CommandText = sqlString;

            provider.Command.Parameters.Clear();
            if (sqlParas != null) provider.Command.Parameters.AddRange(sqlParas);
            provider.AddQuery();

            // The reader stays tied to the shared command; the table classes dispose it in using
            // blocks before the next statement on the same provider.
            return provider.Command.ExecuteReader();
        }
        /// <summary>
        /// 执行DataTable
        /// </summary>
        /// <param name="sqlString">sql语句</param>
        public DataTable ExecuteDataTable(IDbProvider provider, string sqlString) {
            return this.ExecuteDataTable(provider, sqlString, null);
        }
        /// <summary>
        /// 执行DataTable
        /// </summary>
        /// <param name="sqlString">sql语句</param>
        /// <param name="sqlParas">sql参数</param>
        public DataTable ExecuteDataTable(IDbProvider provider, string sqlString, params IDataParameter[] sqlParas) {
            provider.Command.CommandText = sqlString;

            provider.Command.Parameters.Clear();
            if (sqlParas != null) provider.Command.Parameters.AddRange(sqlParas);

            DataSet dataSet = new DataSet();
            // The adapter was built around the same command, so Fill runs the text and parameters
            // just set; here the statement is counted only after Fill returns.
            provider.DataAdapter.Fill(dataSet);
            provider.AddQuery();

            // Only the first result table is returned; any further result sets of a
            // multi-statement text are discarded.
            return dataSet.Tables[0];
        }
        /// <summary>
        /// 创建数据库参数
        /// </summary>
        /// <param name="name">参数名称</param>
        public IDataParameter CreateParameter(string name) {
            // default(object) is null, so this produces a parameter carrying a null value.
            return CreateParameter(name, default(object));
        }
        /// <summary>
        /// 创建数据库参数
        /// </summary>
        /// <param name="name">参数名称</param>
        /// <param name="value">参数值</param>
        public IDataParameter CreateParameter(string name, object value) {
            // The value-only constructor leaves the DbType for the driver to infer from the value.
            SQLiteParameter paras = new SQLiteParameter(name, value);
            return paras;
        }
        /// <summary>
        /// 创建数据库参数
        /// </summary>
        /// <param name="name">参数名称</param>
        /// <param name="type">字段类型</param>
        public IDataParameter CreateParameter(string name, DataType type) {
            // This overload sets the DbType but no value; callers assign Value themselves.
            SQLiteParameter paras = new SQLiteParameter(name, ConvertType(type));
            return paras;
        }
        /// <summary>
        /// 创建数据库参数
        /// </summary>
        /// <param name="name">参数名称</param>
        /// <param name="type">字段类型</param>
        /// <param name="size">字段长度</param>
        public IDataParameter CreateParameter(string name, DataType type, int size) {
            SQLiteParameter paras = new SQLiteParameter(name, ConvertType(type));
            // Size is applied only for positive lengths, so a column length of 0 keeps the
            // driver's default.
            if (size > 0) paras.Size = size;
            return paras;
        }
        /// <summary>
        /// 创建数据库参数
        /// </summary>
        /// <param name="name">参数名称</param>
        /// <param name="type">字段类型</param>
        /// <param name="size">字段长度</param>
        /// <param name="value">字段值</param>
        public IDataParameter CreateParameter(string name, DataType type, int size, object value) {
            // This is the form CreateInsertSql and CreateUpdateSql use, passing the column's
            // declared type and length and the property's current value.
            SQLiteParameter paras = new SQLiteParameter(name, ConvertType(type));
            if (size > 0) paras.Size = size;
            paras.Value = value;
            return paras;
        }
        /// <summary>
        /// 创建数据库参数
        /// </summary>
        /// <param name="name">参数名称</param>
        /// <param name="type">字段类型</param>
        /// <param name="value">字段值</param>
        public IDataParameter CreateParameter(string name, DataType type, object value) {
            // Type and value without a size; the visitor log's time-range delete uses this form.
            return new SQLiteParameter(name, ConvertType(type)) { Value = value };
        }
        /// <summary>
        ///  创建插入语句
        /// </summary>
        /// <param name="entity">实体值</param>
        /// <param name="paras">返回参数</param>
        public string CreateInsertSql(IEntity entity, out IDataParameter[] paras) {
            StringBuilder sb = new StringBuilder();
            StringBuilder sb2 = new StringBuilder();
            // Column and table metadata come from the entity's attributes through
            // BaseEntityHelper.
            ColumnAttribute[] cols = GetColumnInfo(entity);
            TableAttribute table = GetTableInfo(entity);
            List<IDataParameter> paraList = new List<IDataParameter>();

            // Two builders grow in step: sb holds the column list and sb2 holds the matching @name
            // placeholders.
            sb.AppendFormat("insert into [{0}](", table.Name);
            sb2.Append(" values(");

            foreach (ColumnAttribute col in cols) {
                // Auto-increment columns are skipped. For example, columns id (auto), name and
                // email produce "insert into [t]([name],[email]) values(@name,@email)" with two
                // parameters.
                if (col.AutoIncrement == false) {
                    sb.AppendFormat("[{0}]", col.Name);
                    sb.Append(",");
                    sb2.Append("@" + col.Name + ",");
                    // The value is read from the property named like the column; if no such
                    // property exists, GetPropertyValue returns null.
                    paraList.Add(CreateParameter("@" + col.Name, col.Type, col.Length, GetPropertyValue(entity, col.Name)));
                }
            }
            // Drops the trailing comma from both builders; at least one non-auto-increment column
            // is required, otherwise the removed character is the opening parenthesis.
            sb.Remove(sb.Length - 1, 1);
            sb2.Remove(sb2.Length - 1, 1);

            sb.Append(")");
            sb2.Append(")");

            paras = paraList.ToArray();
            return sb.ToString() + sb2.ToString();
        }
        /// <summary>
        ///  创建更新语句
        /// </summary>
        /// <param name="entity">实体值</param>
        /// <param name="paras">返回参数</param>
        public string CreateUpdateSql(IEntity entity, out IDataParameter[] paras) {
            StringBuilder sb = new StringBuilder();
            // sb2 holds the where clause. If several columns are marked primary key, only the last
            // one is used. With none, the statement has no where clause and applies to every row.
            string sb2 = string.Empty;
            ColumnAttribute[] cols = GetColumnInfo(entity);
            TableAttribute table = GetTableInfo(entity);
            List<IDataParameter> paraList = new List<IDataParameter>();

            sb.AppendFormat("update [{0}] set ", table.Name);

            foreach (ColumnAttribute col in cols) {
                if (col.PrimaryKey) {
                    sb2 = String.Format(" where [{0}]=@{0}", col.Name);
                } else {
                    // Each non-key column becomes "[col]=@col, "; the two-character separator is
                    // trimmed after the loop.
                    sb.AppendFormat("[{0}]=@{0}, ", col.Name, col.Name);
                }

                // Every column, the key included, gets a parameter, so the @key in the where
                // clause is bound. For example, id (key) and title yield "update [t] set
                // [title]=@title where [id]=@id".
                paraList.Add(CreateParameter("@" + col.Name, col.Type, col.Length, GetPropertyValue(entity, col.Name)));
            }

            // Removes the final ", "; at least one non-key column is required for the set list to
            // be valid.
            sb.Remove(sb.Length - 2, 2);
            sb.Append(sb2);

            paras = paraList.ToArray();
            return sb.ToString();
        }

        /// <summary>
        /// 转化实体
        /// </summary>
        /// <param name="reader">数据读取器</param>
        public EType ConvertToEntity<EType>(IDataReader reader) {
            // An empty prefix means column names must equal property names exactly.
            return ConvertToEntity<EType>(reader, String.Empty);
        }
        /// <summary>
        /// 转换实体列表
        /// </summary>
        /// <param name="reader">数据读取器</param>
        public IList<EType> ConvertToList<EType>(IDataReader reader) {
            // Same empty-prefix rule as the single-entity overload, applied to every row.
            return ConvertToList<EType>(reader, String.Empty);
        }
        /// <summary>
        /// 转化实体
        /// </summary>
        /// <param name="reader">数据读取器</param>
        /// <param name="prefix">字段前缀</param>
        public EType ConvertToEntity<EType>(IDataReader reader, string prefix) {
            // Starts as the default value, so a reader with no rows returns it instead of an empty
            // object.
            EType entity = default(EType);

            // Only the first row is read; any remaining rows are dropped when the caller disposes
            // the reader.
            if (reader.Read()) {
                entity = EntityFactory.CreateInstance<EType>();

                // Only properties marked with ColumnAttribute are filled, each from the column
                // named prefix plus property name. With prefix "u_", property Name reads column
                // u_Name, so the result must contain a column for every mapped property.
                foreach (FastPropertyInfo p in GetInfo(entity.GetType()).Properties) {
                    if (p.Property.GetCustomAttributes(typeof(ColumnAttribute), false).Length > 0) {
                        // ConvertValue turns DBNull into null and otherwise calls
                        // Convert.ChangeType, for example turning a SQLite Int64 value into Int32
                        // for an int property.
                        p.Set(entity, ConvertValue(p.Property.PropertyType, reader[prefix + p.Property.Name]));
                    }
                }
            }

            return entity;
        }
        /// <summary>
        /// 转化实体列表
        /// </summary>
        /// <param name="reader">数据读取器</param>
        /// <param name="prefix">字段前缀</param>
        public IList<EType> ConvertToList<EType>(IDataReader reader, string prefix) {
            // Each row gets a fresh entity; zero rows give an empty list, never null.
            IList<EType> entities = new List<EType>();

            while (reader.Read()) {
                EType entity = EntityFactory.CreateInstance<EType>();

                //循环设置属性值
                foreach (FastPropertyInfo p in GetInfo(typeof(EType)).Properties) {
                    if (p.Property.GetCustomAttributes(typeof(ColumnAttribute), false).Length > 0)
                        p.Set(entity, ConvertValue(p.Property.PropertyType, reader[prefix + p.Property.Name]));
                }

                entities.Add(entity);
            }

            return entities;
        }
        /// <summary>
        /// 转化实体
        /// 读取器字段顺序可以不一致
        /// 实体属性顺序可以不一致
        /// 实体属性个数可以小于或等于读取器个数
        /// 建议使用此方法
        /// </summary>
        /// <param name="reader">数据读取器</param>
        public EType ConvertSomeToEntity<EType>(IDataReader reader) {
            return ConvertSomeToEntity<EType>(reader, String.Empty);
        }
        /// <summary>
        /// 转化实体列表
        /// 读取器字段顺序可以不一致
        /// 实体属性顺序可以不一致
        /// 实体属性个数可以小于或等于读取器个数
        /// 建议使用此方法
        /// </summary>
        /// <param name="reader">数据读取器</param>
        public IList<EType> ConvertSomeToList<EType>(IDataReader reader) {
            return ConvertSomeToList<EType>(reader, String.Empty);
        }
        /// <summary>
        /// 转化实体
        /// 读取器字段顺序可以不一致
        /// 实体属性顺序可以不一致
        /// 实体属性个数可以小于或等于读取器个数
        /// 建议使用此方法
        /// </summary>
        /// <param name="reader">数据读取器</param>
        /// <param name="prefix">字段前缀</param>
        public EType ConvertSomeToEntity<EType>(IDataReader reader, string prefix) {
            EType entity = default(EType);

            if (reader.Read()) {
                entity = EntityFactory.CreateInstance<EType>();

                // Walks the reader's columns instead of the entity's properties, so columns
                // without a matching property are ignored and properties without a column keep
                // their constructed values.
                for (int i = 0; i < reader.FieldCount; i++) {
                    string colName = reader.GetName(i);

                    foreach (FastPropertyInfo p in GetInfo(entity.GetType()).Properties) {
                        // Matching is exact, case-sensitive string equality on prefix plus
                        // property name. Unlike ConvertToEntity, no ColumnAttribute is required,
                        // so any property with a matching name is set; break stops at the first
                        // match.
                        if (prefix + p.Property.Name == colName) {
                            p.Set(entity, ConvertValue(p.Property.PropertyType, reader[i]));
                            break;
                        }
                    }
                }
            }

            return entity;
        }
        /// <summary>
        /// 转化实体列表
        /// 读取器字段顺序可以不一致
        /// 实体属性顺序可以不一致
        /// 实体属性个数可以小于或等于读取器个数
        /// 建议使用此方法
        /// </summary>
        /// <param name="reader">数据读取器</param>
        /// <param name="prefix">字段前缀</param>
        public IList<EType> ConvertSomeToList<EType>(IDataReader reader, string prefix) {
            IList<EType> entities = new List<EType>();

            while (reader.Read()) {
                EType entity = EntityFactory.CreateInstance<EType>();

                // Same column-driven matching as ConvertSomeToEntity, repeated for each row,
                // costing columns × properties comparisons per row.
                for (int i = 0; i < reader.FieldCount; i++) {
                    string colName = reader.GetName(i);

                    foreach (FastPropertyInfo p in GetInfo(entity.GetType()).Properties) {
                        if (prefix + p.Property.Name == colName) {
                            p.Set(entity, ConvertValue(p.Property.PropertyType, reader[i]));
                            break;
                        }
                    }
                }

                entities.Add(entity);
            }

            return entities;
        }

        /// <summary>
        /// 获取实体属性的值
        /// </summary>
        /// <param name="entity">一个实体对象</param>
        /// <param name="name">实体的属性名称</param>
        public object GetPropertyValue(IEntity entity, string name) {
            // A linear search over the type's fast properties by exact name; an unknown name
            // yields null rather than an exception.
            FastPropertyInfo prop = entity.GetType().GetFastProperties().FirstOrDefault(f => f.Property.Name == name);
            object result = null;
            if (prop != null) {
                result = prop.Get(entity);
            }
            return result;
        }
        /// <summary>
        /// 获取实体属性的值
        /// </summary>
        /// <param name="entity">一个实体对象</param>
        /// <param name="name">实体的属性名称</param>
        public VType GetPropertyValue<VType>(IEntity entity, string name) {
            // null becomes default(VType), for example 0 for int; any other value is cast to
            // VType, which throws if its runtime type does not match.
            var obj = GetPropertyValue(entity, name);

            if (obj == null) return default(VType);
            else return (VType)GetPropertyValue(entity, name);
        }
        /// <summary>
        /// 设置实体属性的值
        /// </summary>
        /// <param name="entity">一个实体对象</param>
        /// <param name="name">实体的属性名称</param>
        /// <param name="value">实体的属性值</param>
        public void SetPropertyValue(IEntity entity, string name, object value) {
            // Unknown property names are ignored without error.
            FastPropertyInfo prop = entity.GetType().GetFastProperties().FirstOrDefault(f => f.Property.Name == name);
            if (prop != null) {
                prop.Set(entity, value);
            }
        }
        #endregion

        #region 字段转化
        /// <summary>
        /// 转化数据类型
        /// </summary>
        /// <param name="type">数据库字段类型</param>
        /// <returns>Sqlite数据类型</returns>
        /// <remarks>
        /// Sqlite驱动的数据库字段类型是由BigInteger、Real、Text和Blob组成。
        /// dblib的类型可用在create语句里，但dbparameter 无法正确处理
        /// </remarks>
        private DbType ConvertType(DataType type) {
            // DbType.String is the fallback for any DataType the switch does not list.
            DbType st = DbType.String;

            switch (type) {
                case DataType.Binary:
                    st = DbType.Binary;
                    break;
                case DataType.Bool:
                    st = DbType.Boolean;
                    break;
                case DataType.Byte:
                    st = DbType.Byte;
                    break;
                case DataType.Date:
                    st = DbType.DateTime;
                    break;
                case DataType.DateTime:
                    st = DbType.DateTime;
                    break;
                case DataType.Decimal:
                    st = DbType.Decimal;
                    break;
                case DataType.Double:
                    st = DbType.Double;
                    break;
                // Float is sent with the same DbType as Double.
                case DataType.Float:
                    st = DbType.Double;
                    break;
                case DataType.Guid:
                    st = DbType.Guid;
                    break;
                case DataType.IBinary:
                    st = DbType.Binary;
                    break;
                case DataType.Int:
                    st = DbType.Int16;
                    break;
                case DataType.Integer:
                    st = DbType.Int32;
                    break;
                case DataType.LongInteger:
                    st = DbType.Int64;
                    break;
                case DataType.LongInt64:
                    st = DbType.Int64;
                    break;
                case DataType.LongSmallInt:
                    st = DbType.Int16;
                    break;
                // Long and Money are both sent as strings.
                case DataType.Long:
                    st = DbType.String;
                    break;
                case DataType.SmallInt:
                    st = DbType.UInt16;
                    break;
                case DataType.SomglFloat:
                    st = DbType.UInt32;
                    break;
                case DataType.ShortInteger:
                    st = DbType.UInt16;
                    break;
                case DataType.ShortInt16:
                    st = DbType.UInt16;
                    break;
                case DataType.Money:
                    st = DbType.String;
                    break;
            }

            return st;
        }
        /// <summary>
        /// 转化值
        /// </summary>
        private object ConvertValue(Type type, object value) {
            // DBNull becomes null. Anything else goes through Convert.ChangeType, which throws
            // when the value cannot be converted, for example text that is not a number going into
            // an int property.
            if (value == System.DBNull.Value) return null;
            else return Convert.ChangeType(value, type);
        }
        /// <summary>
        /// 转化值
        /// </summary>
        /// <returns>返回值</returns>
        public VType ConvertValue<VType>(Type type, object value) {
            // A null from the DBNull case becomes default(VType); any other converted value is
            // cast to VType.
            var obj = ConvertValue(type, value);

            if (obj == null) return default(VType);
            else return (VType)obj;
        }
        #endregion
    }
}
