/*
 * Runs SQL for every Sqlite provider class on the command and data adapter owned by a
 * caller-supplied IDbProvider. It also builds parameterized insert and update text from an
 * entity's column and table metadata, and maps reader rows back onto entity properties. Every
 * Execute method replaces the shared command's text and parameters and then calls
 * provider.AddQuery, so each call runs a single statement on that command. ConvertToEntity and
 * ConvertToList fill every ColumnAttribute property and need a matching reader column for each.
 * The ConvertSome methods fill only the properties whose names appear among the reader's columns.
 * All values pass through ConvertValue, which turns DBNull into null and otherwise calls
 * Convert.ChangeType.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using BeldeRia.Entity;
using BeldeRia.Entity.Reflection;

namespace BeldeRia.Data.Sqlite
{
    /// <summary>
    /// Sqlite数据库操作帮助类
    /// </summary> 
    public sealed class SqliteHelper : BaseEntityHelper, IDbHelper
    {
        /// <summary>
        /// Holds the single helper that every provider class reaches through Instance; it stays
        /// null until the first read.
        /// </summary>
        private static SqliteHelper instance = null;

        /// <summary>
        /// 得到Instance实体
        /// </summary>
        public static SqliteHelper Instance
        {
            get
            {
                // Constructs the helper only while the field is still null, so later reads return
                // the stored object.
                if (instance == null)
                {
                    instance = new SqliteHelper();
                }

                return instance;
            }
        }

        /// <summary>
        /// 数据库操作提供者的入口方法
        /// </summary>
        /// <param name="provider">操作执行者</param>
        /// <param name="sqlString">执行的SQL语句</param>
        /// <returns>受影响的条数</returns>
        public int ExecuteNonQuery(IDbProvider provider, string sqlString)
        {
            // Delegates to the params overload, passing null as the parameter array.
            return ExecuteNonQuery(provider, sqlString, new IDataParameter[0]);
        }

        /// <summary>
        /// 数据库操作提供者的入口方法
        /// </summary>
        /// <param name="provider">操作执行者</param>
        /// <param name="sqlString">执行的SQL语句</param>
        /// <param name="sqlParas">参数数组</param>
        /// <returns>受影响的条数</returns>
        public int ExecuteNonQuery(IDbProvider provider, string sqlString, params IDataParameter[] sqlParas)
        {
            provider.Command.CommandText = sqlString;
            // Clearing first removes the parameters the previous statement left on the shared
            // command, so they are not bound again with this text.
            provider.Command.Parameters.Clear();
            provider.Command.Parameters.AddRange(sqlParas);

            // AddQuery runs before execution, so it has already happened when the statement then
            // throws.
            provider.AddQuery();
            // Returns the number of rows the statement changed; the provider classes in this layer
            // discard it.
            return provider.Command.ExecuteNonQuery();
        }

        /// <summary>
        /// 数据库操作提供者的入口方法
        /// </summary>
        /// <param name="provider">操作执行者</param>
        /// <param name="sqlString">执行的SQL语句</param>
        /// <returns>第一行第一列的值</returns>
        public object ExecuteScalar(IDbProvider provider, string sqlString)
        {
            return ExecuteScalar(provider, sqlString, new IDataParameter[0]);
        }

        /// <summary>
        /// 数据库操作提供者的入口方法
        /// </summary>
        /// <param name="provider">操作执行者</param>
        /// <param name="sqlString">执行的SQL语句</param>
        /// <param name="sqlParas">参数数组</param>
        /// <returns>第一行第一列的值</returns>
        public object ExecuteScalar(IDbProvider provider, string sqlString, params IDataParameter[] sqlParas)
        {
            provider.Command.CommandText = sqlString;
            provider.Command.Parameters.Clear();
            provider.Command.Parameters.AddRange(sqlParas);

            provider.AddQuery();
            // Returns the first column of the first row, or null when the query yields no rows.
            return provider.Command.ExecuteScalar();
        }

        /// <summary>
        /// 数据库操作提供者的入口方法
        /// </summary>
        /// <param name="provider">操作执行者</param>
        /// <param name="sqlString">执行的SQL语句</param>
        /// <returns>数据结果集</returns>
        public IDataReader ExecuteDataReader(IDbProvider provider, string sqlString)
        {
            return ExecuteDataReader(provider, sqlString, new IDataParameter[0]);
        }

        /// <summary>
        /// 数据库操作提供者的入口方法
        /// </summary>
        /// <param name="provider">操作执行者</param>
        /// <param name="sqlString">执行的SQL语句</param>
        /// <param name="sqlParas">参数数组</param>
        /// <returns>数据结果集</returns>
        public IDataReader ExecuteDataReader(IDbProvider provider, string sqlString, params IDataParameter[] sqlParas)
        {
            provider.Command.CommandText = sqlString;
            provider.Command.Parameters.Clear();
            provider.Command.Parameters.AddRange(sqlParas);

            provider.AddQuery();
            // The reader is returned open and the caller owns it; the provider classes close it
            // with using blocks after mapping.
            return provider.Command.ExecuteReader();
        }

        /// <summary>
        /// 数据库操作提供者的入口方法
        /// </summary>
        /// <param name="provider">操作执行者</param>
        /// <param name="sqlString">执行的SQL语句</param>
        /// <returns>数据结果集</returns>
        public DataTable ExecuteDataTable(IDbProvider provider, string sqlString)
        {
            return ExecuteDataTable(provider, sqlString, new IDataParameter[0]);
        }

        /// <summary>
        /// 数据库操作提供者的入口方法
        /// </summary>
        /// <param name="provider">操作执行者</param>
        /// <param name="sqlString">执行的SQL语句</param>
        /// <param name="sqlParas">参数数组</param>
        /// <returns>数据结果集</returns>
        public DataTable ExecuteDataTable(IDbProvider provider, string sqlString, params IDataParameter[] sqlParas)
        {
            provider.Command.CommandText = sqlString;
            provider.Command.Parameters.Clear();
            provider.Command.Parameters.AddRange(sqlParas);

            DataSet ds = new DataSet();
            // Fill uses provider.DataAdapter, so the adapter's select command must be the same
            // provider.Command for the text and parameters set above to take effect.
            provider.DataAdapter.Fill(ds);

            // Unlike the other Execute methods, AddQuery runs after Fill, so it is skipped when
            // the fill throws.
            provider.AddQuery();
            // Only the first result set is returned; any further tables that Fill adds to the
            // DataSet are dropped.
            return ds.Tables[0];
        }

        /// <summary>
        /// 获取参数实体
        /// </summary> 
        /// <param name="name">参数名称</param>
        /// <returns>参数</returns>
        public IDataParameter CreateParameter(string name)
        {
            // The null argument binds to the object overload, because null cannot convert to the
            // DataType enum; the parameter starts with no value.
            return CreateParameter(name, null);
        }

        /// <summary>
        /// 获取参数实体
        /// </summary>
        /// <param name="name">参数名称</param>
        /// <param name="value">值</param>
        /// <returns>参数</returns>
        public IDataParameter CreateParameter(string name, object value)
        {
            SQLiteParameter para = new SQLiteParameter(name, value);
            return para;
        }

        /// <summary>
        /// 获取参数实体
        /// </summary>
        /// <param name="name">参数名称</param>
        /// <param name="type">参数类型</param>
        /// <returns>参数</returns>
        public IDataParameter CreateParameter(string name, DataType type)
        {
            // ConvertType maps the engine's DataType onto an ADO.NET DbType.
            SQLiteParameter para = new SQLiteParameter(name, ConvertType(type));
            return para;
        }

        /// <summary>
        /// 获取参数实体
        /// </summary>
        /// <param name="name">参数名称</param>
        /// <param name="type">参数类型</param>
        /// <param name="size">参数大小</param>
        /// <returns>参数</returns>
        public IDataParameter CreateParameter(string name, DataType type, int size)
        {
            SQLiteParameter para = new SQLiteParameter(name, ConvertType(type));
            // Size is applied only for a positive length, so a column length of 0 leaves the
            // parameter's default size.
            if (size > 0)
            {
                para.Size = size;
            }

            return para;
        }

        /// <summary>
        /// 获取参数实体
        /// </summary>
        /// <param name="name">参数名称</param>
        /// <param name="type">参数类型</param>
        /// <param name="size">参数大小</param>
        /// <param name="value">参数值</param>
        /// <returns>参数</returns>
        public IDataParameter CreateParameter(string name, DataType type, int size, object value)
        {
            // CreateInsertSql and CreateUpdateSql use this overload, passing each column's type,
            // length and current property value.
            SQLiteParameter para = new SQLiteParameter(name, ConvertType(type));
            if (size > 0)
            {
                para.Size = size;
            }
            para.Value = value;

            return para;
        }

        /// <summary>
        /// 获取参数实体
        /// </summary>
        /// <param name="name">参数名称</param>
        /// <param name="type">参数类型</param>
        /// <param name="value">参数值</param>
        /// <returns>参数</returns>
        public IDataParameter CreateParameter(string name, DataType type, object value)
        {
            return new SQLiteParameter(name, ConvertType(type)) { Value = value };
        }

        /// <summary>
        /// 创建插入的SQL语句
        /// </summary>
        /// <param name="entity">要插入的实体</param>
        /// <param name="paras">关联的参数</param>
        /// <returns>SQL语句</returns>
        public string CreateInsertSql(IEntity entity, out IDataParameter[] paras)
        {
            StringBuilder sb = new StringBuilder();
            StringBuilder sbValue = new StringBuilder();

            // Columns are used in the order the metadata returns them, and the column list and the
            // values list are built side by side, so the nth name always lines up with the nth
            // parameter.
            ColumnAttribute[] columns = this.GetColumnInfo(entity);
            TableAttribute table = this.GetTableInfo(entity);
            List<IDataParameter> paraArray = new List<IDataParameter>();


            sb.AppendFormat("insert into [{0}](", table.Name);
            sbValue.Append(" values(");
            foreach (ColumnAttribute column in columns)
            {
                // Auto-increment columns are left out entirely, so the database generates their
                // values.
                if (!column.AutoIncrement)
                {
                    sb.AppendFormat("[{0}]", column.Name);
                    sb.Append(",");

                    sbValue.Append("@" + column.Name + ",");
                    // GetPropertyValue returns null when the entity has no property with the
                    // column's name, so that column is bound as a null value.
                    paraArray.Add(CreateParameter("@" + column.Name, column.Type, column.Length, GetPropertyValue(entity, column.Name)));
                }
            }

            // Trims the trailing comma from both lists. Example: a table t with columns id
            // (auto-increment), name and time gives "insert into [t]([name],[time])
            // values(@name,@time)" with two parameters. With no non-auto-increment column, this
            // removes the opening parenthesis instead, so at least one such column is required.
            sb.Remove(sb.Length - 1, 1);
            sbValue.Remove(sbValue.Length - 1, 1);
            sb.Append(")");
            sbValue.Append(")");

            paras = paraArray.ToArray();
            return sb.ToString() + sbValue.ToString();
        }

        /// <summary>
        /// 创建更新的SQL语句
        /// </summary>
        /// <param name="entity">要更新的实体</param>
        /// <param name="paras">关联的参数</param>
        /// <returns>SQL语句</returns>
        public string CreateUpdateSql(IEntity entity, out IDataParameter[] paras)
        {
            StringBuilder sb = new StringBuilder();
            // Stays empty until a primary-key column is seen. With no primary-key column, no where
            // clause is appended and the update applies to every row of the table.
            string primaryKey = string.Empty;
            ColumnAttribute[] columns = this.GetColumnInfo(entity);
            TableAttribute table = this.GetTableInfo(entity);
            List<IDataParameter> paraArray = new List<IDataParameter>();


            sb.AppendFormat("update [{0}] set ", table.Name);
            foreach (ColumnAttribute column in columns)
            {
                // With more than one primary-key column, each one overwrites primaryKey, so only
                // the last one appears in the where clause.
                if (column.PrimaryKey)
                {
                    primaryKey = string.Format(" where [{0}]=@{0}", column.Name);
                }
                else
                {
                    sb.AppendFormat("[{0}]=@{0}, ", column.Name);
                }

                // Every column, the key included, gets a parameter, because the where clause binds
                // @key as well as the set list binding its columns.
                paraArray.Add(CreateParameter("@" + column.Name, column.Type, column.Length, GetPropertyValue(entity, column.Name)));
            }

            // Drops the trailing ", ". Example: columns id (key), name and time give "update [t]
            // set [name]=@name, [time]=@time where [id]=@id" with three parameters.
            sb.Remove(sb.Length - 2, 2);
            sb.Append(primaryKey);

            paras = paraArray.ToArray();
            return sb.ToString();
        }

        /// <summary>
        /// 转换IDataReader（显示转换）为某一类型的实体
        /// </summary> 
        /// <typeparam name="EType">类型</typeparam>
        /// <param name="reader">IDataReader实体</param>
        /// <returns>类型的实体</returns>
        public EType ConvertToEntity<EType>(IDataReader reader) 
        {
            // An empty prefix means each property must match a column with exactly the same name.
            return ConvertToEntity<EType>(reader, string.Empty);
        }

        /// <summary>
        /// 转换IDataReader为某一类型的实体集合
        /// </summary>
        /// <typeparam name="EType">类型</typeparam>
        /// <param name="reader">IDataReader实体</param>
        /// <returns>类型的实体集合</returns>
        public IList<EType> ConvertToList<EType>(IDataReader reader) 
        {
            return ConvertToList<EType>(reader, string.Empty);
        }

        /// <summary>
        /// 转换IDataReader为某一类型的实体
        /// </summary> 
        /// <typeparam name="EType">类型</typeparam>
        /// <param name="reader">IDataReader实体</param>
        /// <returns>类型的实体</returns>
        public EType ConvertToEntity<EType>(IDataReader reader, string prefix) 
        {
            // Stays as default(EType), which is null for class entities, when the reader has no
            // row.
            EType t = default(EType);

            // Only the first row is consumed; any further rows are left unread for the caller's
            // using block to discard.
            if (reader.Read())
            {
                t = EntityFactory.CreateInstance<EType>();
                // Looks up the property list from the created instance's runtime type.
                FastPropertyInfo[] propertys = this.GetInfo(t.GetType()).Properties;
                foreach (FastPropertyInfo property in propertys)
                {
                    // Only properties marked with ColumnAttribute are filled, and each one needs a
                    // reader column named prefix plus the property name; the reader's name indexer
                    // throws when that column is missing.
                    object[] attributes = property.Property.GetCustomAttributes(typeof(ColumnAttribute), false);
                    if (attributes.Length > 0)
                    {
                        object objValue = reader[prefix + property.Property.Name];
                        // ConvertValue must be able to turn the stored value into the property
                        // type. For example, a 64-bit integer read from SQLite becomes an int for
                        // an int property.
                        property.Set(t, ConvertValue(property.Property.PropertyType, reader[prefix + property.Property.Name]));
                    }
                }
            }

            return t;
        }

        /// <summary>
        /// 转换IDataReader为某一类型的实体集合
        /// </summary> 
        /// <typeparam name="EType">类型</typeparam>
        /// <param name="reader">IDataReader实体</param>
        /// <returns>类型的实体集合</returns>
        public IList<EType> ConvertToList<EType>(IDataReader reader, string prefix) 
        {
            // Returns an empty list, not null, when the reader has no rows.
            IList<EType> list = new List<EType>();

            // Each row becomes one new entity, and the list keeps the reader's row order.
            while (reader.Read())
            {
                EType t = EntityFactory.CreateInstance<EType>();
                // The property list is taken from typeof(EType) rather than from the instance's
                // runtime type.
                FastPropertyInfo[] propertys = this.GetInfo(typeof(EType)).Properties;
                foreach (FastPropertyInfo property in propertys)
                {
                    object[] attributes = property.Property.GetCustomAttributes(typeof(ColumnAttribute), false);
                    if (attributes.Length > 0)
                    {
                        property.Set(t, ConvertValue(property.Property.PropertyType, reader[prefix + property.Property.Name]));
                    }
                }

                list.Add(t);
            }

            return list;
        }

        /// <summary>
        /// 转换IDataReader（仅转换部分）为某一类型的实体
        /// </summary>
        /// <typeparam name="EType">类型</typeparam>
        /// <param name="reader">IDataReader实体</param>
        /// <returns>类型的实体</returns>
        public EType ConvertSomeToEntity<EType>(IDataReader reader) 
        {
            // Fills only the properties whose names appear as reader columns, so a select of a few
            // columns works. Properties with no matching column keep the values they had when the
            // instance was created.
            return ConvertSomeToEntity<EType>(reader, string.Empty);
        }

        /// <summary>
        /// 转换IDataReader（仅转换部分）为某一类型的实体集合
        /// </summary>
        /// <typeparam name="EType">类型</typeparam>
        /// <param name="reader">IDataReader实体</param>
        /// <returns>类型的实体集合</returns>
        public IList<EType> ConvertSomeToList<EType>(IDataReader reader) 
        {
            return ConvertSomeToList<EType>(reader, string.Empty);
        }

        /// <summary>
        /// 转换IDataReader（仅转换部分）为某一类型的实体
        /// </summary>
        /// <typeparam name="EType">类型</typeparam>
        /// <param name="reader">IDataReader实体</param>
        /// <returns>类型的实体</returns>
        public EType ConvertSomeToEntity<EType>(IDataReader reader, string prefix) 
        {
            EType t = default(EType);

            if (reader.Read())
            {
                t = EntityFactory.CreateInstance<EType>();

                // Walks the reader's columns rather than the properties, and ignores
                // ColumnAttribute. Columns that match no property are skipped. Example: with
                // prefix "c_", a column "c_name" fills the property name.
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    string columnName = reader.GetName(i);
                    FastPropertyInfo[] propertys = this.GetInfo(t.GetType()).Properties;
                    foreach (FastPropertyInfo property in propertys)
                    {
                        // The name comparison uses ==, so it is exact and case-sensitive.
                        if (prefix + property.Property.Name == columnName)
                        {
                            property.Set(t, ConvertValue(property.Property.PropertyType, reader[i]));
                            // Stops at the first property that matches, so each column sets at
                            // most one property.
                            break;
                        }
                    }
                }
            }

            return t;
        }

        /// <summary>
        /// 转换IDataReader（仅转换部分）为某一类型的实体集合
        /// </summary>
        /// <typeparam name="EType">类型</typeparam>
        /// <param name="reader">IDataReader实体</param>
        /// <returns>类型的实体集合</returns>
        public IList<EType> ConvertSomeToList<EType>(IDataReader reader, string prefix) 
        {
            IList<EType> list = new List<EType>();

            while (reader.Read())
            {
                EType t = EntityFactory.CreateInstance<EType>();
                // Applies the same column-driven matching as ConvertSomeToEntity to each row,
                // adding one entity per row.
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    string columnName = reader.GetName(i);
                    FastPropertyInfo[] propertys = this.GetInfo(t.GetType()).Properties;
                    foreach (FastPropertyInfo property in propertys)
                    {
                        if (prefix + property.Property.Name == columnName)
                        {
                            property.Set(t, ConvertValue(property.Property.PropertyType, reader[i]));
                            break;
                        }
                    }
                }

                list.Add(t);
            }

            return list;
        }

        /// <summary>
        /// 获取实体对应的属性值
        /// </summary>
        /// <param name="entity">实体名</param>
        /// <param name="name">属性名</param>
        /// <returns>属性值</returns>
        public object GetPropertyValue(IEntity entity, string name)
        {
            // A linear search by exact, case-sensitive property name; the result stays null when
            // no property has that name.
            FastPropertyInfo property = entity.GetType().GetFastProperties().FirstOrDefault(f => f.Property.Name == name);

            object result = null;
            if (property != null)
            {
                result = property.Get(entity);
            }

            return result;
        }

        /// <summary>
        /// 获取对象属性的值
        /// </summary>
        /// <typeparam name="VType">返回值类型</typeparam>
        /// <param name="entity">实体名</param>
        /// <param name="name">属性名</param>
        /// <returns>返回值类型</returns>
        public VType GetPropertyValue<VType>(IEntity entity, string name)
        {
            object value = GetPropertyValue(entity, name);
            // A null value returns default(VType) instead of reaching the cast. The cast needs
            // VType to be the stored value's exact type for value types; for example, a boxed int
            // cannot be read as long.
            if (value == null) return default(VType);

            return (VType)GetPropertyValue(entity, name);
        }

        /// <summary>
        /// 设置对象属性的值
        /// </summary>
        /// <param name="entity">实体</param>
        /// <param name="name">属性名</param>
        /// <param name="value">设置属性的类型</param>
        public void SetPropertyValue(IEntity entity, string name, object value)
        {
            // A name that matches no property is ignored without any error.
            FastPropertyInfo property = entity.GetType().GetFastProperties().FirstOrDefault(f => f.Property.Name == name);

            if (property != null)
            {
                property.Set(entity, value);
            }
        }

        /// <summary>
        /// 转换数据类型
        /// </summary>
        /// <param name="type">类型</param>
        /// <returns>DbType类型</returns>
        private DbType ConvertType(DataType type)
        {
            // Any DataType not listed below falls back to DbType.String. Several engine types
            // share one DbType: DateTime2 maps like DateTime, Float like Double, Image like
            // Binary, and Varchar like String.
            DbType result = DbType.String;

            switch (type)
            {
                case DataType.Binary:
                    result = DbType.Binary;
                    break;
                case DataType.Bool:
                    result = DbType.Boolean;
                    break;
                case DataType.Byte:
                    result = DbType.Byte;
                    break;
                case DataType.DateTime:
                    result = DbType.DateTime;
                    break;
                case DataType.DateTime2:
                    result = DbType.DateTime;
                    break;
                case DataType.Decimal:
                    result = DbType.Decimal;
                    break;
                case DataType.Double:
                    result = DbType.Double;
                    break;
                case DataType.Float:
                    result = DbType.Double;
                    break;
                case DataType.Guid:
                    result = DbType.Guid;
                    break;
                case DataType.Image:
                    result = DbType.Binary;
                    break;
                case DataType.Int:
                    result = DbType.Int32;
                    break;
                case DataType.Int32:
                    result = DbType.Int32;
                    break;
                case DataType.Long:
                    result = DbType.Int64;
                    break;
                case DataType.Int64:
                    result = DbType.Int64;
                    break;
                case DataType.Short:
                    result = DbType.Int16;
                    break;
                case DataType.String:
                    result = DbType.String;
                    break;
                case DataType.UInt16:
                    result = DbType.UInt16;
                    break;
                case DataType.UInt32:
                    result = DbType.UInt32;
                    break;
                case DataType.UShort:
                    result = DbType.UInt16;
                    break;
                case DataType.UInt:
                    result = DbType.UInt32;
                    break;
                case DataType.Varchar:
                    result = DbType.String;
                    break;
            }
            return result;
        }

        /// <summary>
        /// 转换数据类型
        /// </summary>
        /// <param name="type">值类型的类型</param>
        /// <param name="value">值类型</param>
        /// <returns>修改后的值</returns>
        private object ConvertValue(Type type, object value)
        {
            // DBNull becomes null, so reference and nullable properties receive a real null rather
            // than the DBNull object.
            if (value == DBNull.Value)
            {
                return null;
            }

            // Convert.ChangeType converts through IConvertible. For example, a 64-bit 5 becomes
            // int 5, while a value outside the target range throws OverflowException.
            return Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type);
        }

        /// <summary>
        /// 转换数据类型
        /// </summary>
        /// <typeparam name="VType">值类型</typeparam>
        /// <param name="type">值类型的类型</param>
        /// <param name="value">值类型</param>
        /// <returns>值类型</returns>
        public VType ConvertValue<VType>(Type type, object value)
        {
            // Returns default(VType) for a DBNull input. Otherwise the unboxing cast needs type to
            // yield exactly VType.
            object result = ConvertValue(type, value);
            if (result == null)
            {
                return default(VType);
            }

            return (VType)result;
        }
    }
}
