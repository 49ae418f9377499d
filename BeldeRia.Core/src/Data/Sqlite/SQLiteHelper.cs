/*
 * Runs SQL through a caller-supplied provider's shared command, builds parameterised insert and
 * update statements from an entity's column and table attributes, and maps reader rows back onto
 * entity properties. Every execute method overwrites the provider's command text, clears its
 * parameter list and adds the new parameters, so parameters from one call on a provider are never
 * still bound in the next. The statement builders take the schema from GetColumnInfo and
 * GetTableInfo and the bound values from GetPropertyValue, naming each placeholder '@' plus the
 * column name. The reader converters work in one of two ways. Some walk the entity's
 * column-attributed properties and look each one up by prefix plus name; others walk the reader's
 * columns and match each to a property of that name. Database nulls become null, and other values
 * pass through Convert.ChangeType to the property's type.
 */
using BeldeRia.Core.Reflection;
using BeldeRia.Core.Entities;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System;
using System.Data.SQLite;

namespace BeldeRia.Core.Data.Sqlite
{
    /// <summary>
    /// Sqlite数据库操作帮助组件
    /// </summary>
    public sealed class SqliteHelper : BaseEntityHelper, IDbHelper
    {
        /// <summary>
        /// SqliteHelper static instance
        /// </summary>
        private static SqliteHelper instance;

        /// <summary>
        /// Instance of SqliteHelper
        /// </summary>
        public static SqliteHelper Instance
        {
            get
            {
                // One shared instance is created lazily on the first read of Instance and handed
                // back on every later read.
                if (instance == null)
                {
                    instance = new SqliteHelper();
                }
                return instance;
            }
        }

        /// <summary>
        /// 执行查询无返回值
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="sqlString">查询字符串</param>
        /// <returns>返回受影响的行数</returns>
        public int ExecuteNonQuery(IDbProvider provider, string sqlString)
        {
            // Delegates to the parameterised overload; the literal null binds as the whole params
            // array rather than as one null element, so that overload receives no array at all.
            return this.ExecuteNonQuery(provider, sqlString, null);
        }

        /// <summary>
        /// 执行查询无返回值
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="sqlString">查询字符串</param>
        /// <param name="sqlParas">参数数组</param>
        /// <returns>返回受影响的行数</returns>
        public int ExecuteNonQuery(IDbProvider provider, string sqlString, params IDataParameter[] sqlParas)
        {
            // The provider's single Command object is reused for every call, so its text is
            // overwritten and its parameter list cleared before the new parameters go in; without
            // the Clear, parameters from an earlier call on the same provider would stay bound.
            provider.Command.CommandText = sqlString;
            provider.Command.Parameters.Clear();
            provider.Command.Parameters.AddRange(sqlParas);

            // AddQuery is invoked once per statement, after the command is configured and before
            // it runs.
            provider.AddQuery();

            return provider.Command.ExecuteNonQuery();
        }

        /// <summary>
        /// 执行查询返回单个值
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="sqlString">查询字符串</param>
        /// <returns>单个对象</returns>
        public object ExecuteScalar(IDbProvider provider, string sqlString)
        {
            return this.ExecuteScalar(provider, sqlString, null);
        }

        /// <summary>
        /// 执行查询返回单个值
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="sqlString">查询字符串</param>
        /// <param name="sqlParas">参数数组</param>
        /// <returns>单个对象</returns>
        public object ExecuteScalar(IDbProvider provider, string sqlString, params IDataParameter[] sqlParas)
        {
            // Same set-up as ExecuteNonQuery; ExecuteScalar yields the first column of the first
            // row, as ADO.NET defines it.
            provider.Command.CommandText = sqlString;
            provider.Command.Parameters.Clear();
            provider.Command.Parameters.AddRange(sqlParas);

            provider.AddQuery();

            return provider.Command.ExecuteScalar();
        }

        /// <summary>
        /// 执行查询返回数据读取器
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="sqlString">查询字符串</param>
        /// <returns>数据读取器</returns>
        public IDataReader ExecuteDataReader(IDbProvider provider, string sqlString)
        {
            return this.ExecuteDataReader(provider, sqlString, null);
        }

        /// <summary>
        /// 执行查询返回数据读取器
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="sqlString">查询字符串</param>
        /// <param name="sqlParas">参数数组</param>
        /// <returns>数据读取器</returns>
        public IDataReader ExecuteDataReader(IDbProvider provider, string sqlString, params IDataParameter[] sqlParas)
        {
            provider.Command.CommandText = sqlString;
            provider.Command.Parameters.Clear();
            provider.Command.Parameters.AddRange(sqlParas);

            provider.AddQuery();

            // The reader is returned open and nothing here closes it, so the caller is responsible
            // for disposing it.
            return provider.Command.ExecuteReader();
        }

        /// <summary>
        /// 执行查询返回数据表
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="sqlString">查询字符串</param>
        /// <returns>数据表</returns>
        public DataTable ExecuteDataTable(IDbProvider provider, string sqlString)
        {
            return this.ExecuteDataTable(provider, sqlString, null);
        }

        /// <summary>
        /// 执行查询返回数据表
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="sqlString">查询字符串</param>
        /// <param name="sqlParas">参数数组</param>
        /// <returns>数据表</returns>
        public DataTable ExecuteDataTable(IDbProvider provider, string sqlString, params IDataParameter[] sqlParas)
        {
            // Text and parameters are set on provider.Command, but rows are fetched through
            // provider.DataAdapter, so the adapter must be bound to that same command for them to
            // be used.
            provider.Command.CommandText = sqlString;
            provider.Command.Parameters.Clear();
            provider.Command.Parameters.AddRange(sqlParas);

            DataSet ds = new DataSet();
            provider.DataAdapter.Fill(ds);

            // Unlike the other execute methods, AddQuery runs here after the query has executed
            // rather than before.
            provider.AddQuery();

            // Only the first table filled is returned; any further result sets from a batch are
            // discarded.
            return ds.Tables[0];
        }

        /// <summary>
        /// 创建参数对象
        /// </summary>
        /// <param name="name">参数名</param>
        /// <returns>参数对象</returns>
        public IDataParameter CreateParameter(string name)
        {
            // The null literal resolves to the (string, object) overload, because the enum
            // DataType cannot take null, so the parameter is built with a null value.
            return this.CreateParameter(name, null);
        }

        /// <summary>
        /// 创建参数对象
        /// </summary>
        /// <param name="name">参数名</param>
        /// <returns>参数对象</returns>
        public IDataParameter CreateParameter(string name, object value)
        {
            SQLiteParameter para = new SQLiteParameter(name, value);
            return para;
        }

        /// <summary>
        /// 创建参数对象
        /// </summary>
        /// <param name="name">参数名</param>
        /// <param name="type">类型</param>
        /// <returns>参数对象</returns>
        public IDataParameter CreateParameter(string name, DataType type)
        {            
            // ConvertType maps the engine-neutral DataType onto an ADO.NET DbType; the value is
            // left unset for the caller to assign.
            SQLiteParameter para = new SQLiteParameter(name, this.ConvertType(type));
            return para;
        }

        /// <summary>
        /// 创建参数对象
        /// </summary>
        /// <param name="name">参数名</param>
        /// <param name="type">类型</param>
        /// <param name="size">大小</param>
        /// <returns>参数对象</returns>
        public IDataParameter CreateParameter(string name, DataType type, int size)
        {
            SQLiteParameter para = new SQLiteParameter(name, this.ConvertType(type));
            // A size of 0 or below counts as unspecified and is not applied.
            if (size > 0)
            {
                para.Size = size;
            }
            return para;
        }

        /// <summary>
        /// 创建参数对象
        /// </summary>
        /// <param name="name">参数名</param>
        /// <param name="type">类型</param>
        /// <param name="size">大小</param>
        /// <param name="value">值</param>
        /// <returns>参数对象</returns>
        public IDataParameter CreateParameter(string name, DataType type, int size, object value)
        {
            SQLiteParameter para = new SQLiteParameter(name, this.ConvertType(type));
            // The statement builders call this overload with each column's Type and Length, so a
            // column declared with Length 0 gets no Size on its parameter.
            if (size > 0)
            {
                para.Size = size;
            }
            para.Value = value;
            return para;
        }

        /// <summary>
        /// 创建参数对象
        /// </summary>
        /// <param name="name">参数名</param>
        /// <param name="type">类型</param>
        /// <param name="value">值</param>
        /// <returns>参数对象</returns>
        public IDataParameter CreateParameter(string name, DataType type, object value)
        {
            SQLiteParameter para = new SQLiteParameter(name, this.ConvertType(type));
            para.Value = value;
            return para;
        }

        /// <summary>
        /// 创建插入语句
        /// </summary>
        /// <param name="entity">实体</param>
        /// <param name="paras">参数集合</param>
        /// <returns>查询语句</returns>
        public string CreateInsertSql(IEntity entity, out IDataParameter[] paras)
        {
            // The column list and the placeholder list are built in two builders in step, so the
            // n-th column lines up with the n-th placeholder and the n-th entry of paras;
            // auto-increment columns appear in none of the three.
            StringBuilder sb = new StringBuilder();
            StringBuilder values = new StringBuilder();
            ColumnAttribute[] columnInfo = this.GetColumnInfo(entity);
            TableAttribute tableInfo = this.GetTableInfo(entity);
            List<IDataParameter> listPara = new List<IDataParameter>();

            sb.AppendFormat("insert into [{0}](", tableInfo.Name);
            values.Append(" values(");

            foreach (ColumnAttribute item in columnInfo)
            {
                // 跳过自动增长的列
                if (item.AutoIncrement) continue;

                // Column and table names are bracket-quoted, so names that clash with SQL keywords
                // still work.
                sb.AppendFormat("[{0}]", item.Name);
                sb.Append(",");

                values.Append("@" + item.Name + ",");

                // The value comes from the entity property whose name equals the column name; if
                // no such property exists, GetPropertyValue returns null and the column is bound
                // to null.
                listPara.Add(this.CreateParameter("@" + item.Name, item.Type, item.Length, this.GetPropertyValue(entity, item.Name)));
            }

            // Each trim drops the comma after the last item written, so the entity must have at
            // least one non-auto-increment column.
            sb.Remove(sb.Length - 1, 1);
            values.Remove(values.Length - 1, 1);

            sb.Append(")");
            values.Append(")");

            paras = listPara.ToArray();

            // For a table Post with an auto-increment Id and columns Title and Body, the result is
            // insert into [Post]([Title],[Body]) values(@Title,@Body), with paras holding @Title
            // then @Body.
            return sb.ToString() + values.ToString();
        }

        /// <summary>
        /// 创建更新语句
        /// </summary>
        /// <param name="entity">实体</param>
        /// <param name="paras">参数集合</param>
        /// <returns>查询语句</returns>
        public string CreateUpdateSql(IEntity entity, out IDataParameter[] paras)
        {
            StringBuilder sb = new StringBuilder();
            string whereString = string.Empty;
            ColumnAttribute[] columnInfo = GetColumnInfo(entity);
            TableAttribute tableInfo = this.GetTableInfo(entity);
            List<IDataParameter> listPara = new List<IDataParameter>();

            sb.AppendFormat("update [{0}] set ", tableInfo.Name);
            foreach (ColumnAttribute item in columnInfo)
            {
                // A primary-key column becomes the where clause instead of a set item; if several
                // columns are marked, each overwrites whereString and the last one processed wins.
                if (item.PrimaryKey)
                {
                    whereString = string.Format(" where [{0}]=@{0}", item.Name);
                }
                else
                {
                    sb.AppendFormat("[{0}]=@{0}, ", item.Name);
                }
                // Every column, the key included, gets a parameter, so the key value bound here is
                // what selects the row to update.
                listPara.Add(this.CreateParameter("@" + item.Name, item.Type, item.Length, this.GetPropertyValue(entity, item.Name)));
            }
            // Removes the comma and space after the last set item, so at least one non-key column
            // is required.
            sb.Remove(sb.Length - 2, 2);
            sb.Append(whereString);

            paras = listPara.ToArray();

            // For Post with key Id and columns Title and Body, this gives update [Post] set
            // [Title]=@Title, [Body]=@Body where [Id]=@Id.
            return sb.ToString();
        }

        /// <summary>
        /// 转换实体
        /// </summary>
        /// <typeparam name="TEntity">实体类型</typeparam>
        /// <param name="reader">数据阅读器</param>
        /// <returns>实体</returns>
        public TEntity ConvertToEntity<TEntity>(IDataReader reader) where TEntity : IEntity, new()
        {
            // An empty prefix means reader column names must equal the property names exactly.
            return this.ConvertToEntity<TEntity>(reader, string.Empty);
        }

        /// <summary>
        /// 转换实体
        /// </summary>
        /// <typeparam name="TEntity">实体类型</typeparam>
        /// <param name="reader">数据阅读器</param>
        /// <returns>集合</returns>
        public IList<TEntity> ConvertToList<TEntity>(IDataReader reader) where TEntity : IEntity, new()
        {
            return this.ConvertToList<TEntity>(reader, string.Empty);
        }

        /// <summary>
        /// 转换实体
        /// </summary>
        /// <typeparam name="TEntity">实体类型</typeparam>
        /// <param name="reader">数据阅读器</param>
        /// <param name="prefix">前缀</param>
        /// <returns>实体</returns>
        public TEntity ConvertToEntity<TEntity>(IDataReader reader, string prefix) where TEntity : IEntity, new()
        {
            // Consumes at most one row: with no rows, default(TEntity) is returned, which is null
            // for a class entity, and any rows after the first are left unread.
            TEntity entity = default(TEntity);
            if (reader.Read())
            {
                entity = new TEntity();
                TableInfo info = this.GetInfo(typeof(TEntity));
                foreach (FastPropertyInfo property in info.Properties)
                {
                    // Only properties carrying ColumnAttribute are filled, and each needs a reader
                    // column named prefix plus the property name; with prefix 'p_', Title is read
                    // from column p_Title.
                    if (property.Property.GetCustomAttributes(typeof(ColumnAttribute), false).Length <= 0) continue;

                    // The column is looked up by name, and the value goes through ConvertValue, so
                    // DBNull becomes null and anything else is converted to the property's type.
                    property.Set(entity, this.ConvertValue(property.Property.PropertyType, reader[prefix + property.Property.Name]));
                }
            }
            return entity;
        }

        /// <summary>
        /// 转换实体集合
        /// </summary>
        /// <typeparam name="TEntity">实体类型</typeparam>
        /// <param name="reader">数据阅读器</param>
        /// <param name="prefix">前缀</param>
        /// <returns>集合</returns>
        public IList<TEntity> ConvertToList<TEntity>(IDataReader reader, string prefix) where TEntity : IEntity, new()
        {
            IList<TEntity> list = new List<TEntity>();
            // Each Read advances one row and builds a fresh entity; an empty result gives an empty
            // list, never null.
            while (reader.Read())
            {
                TEntity entity = new TEntity();
                TableInfo info = this.GetInfo(typeof(TEntity));
                foreach (FastPropertyInfo property in info.Properties)
                {
                    if (property.Property.GetCustomAttributes(typeof(ColumnAttribute), false).Length <= 0) continue;

                    property.Set(entity, this.ConvertValue(property.Property.PropertyType, reader[prefix + property.Property.Name]));
                }
                list.Add(entity);
            }
            return list;
        }

        /// <summary>
        /// 转换实体
        /// </summary>
        /// <typeparam name="TEntity">实体类型</typeparam>
        /// <param name="reader">数据阅读器</param>
        /// <returns>实体</returns>
        public TEntity ConvertSomeToEntity<TEntity>(IDataReader reader) where TEntity : IEntity, new()
        {
            return this.ConvertSomeToEntity<TEntity>(reader, string.Empty);
        }

        /// <summary>
        /// 转换实体集合
        /// </summary>
        /// <typeparam name="TEntity">实体类型</typeparam>
        /// <param name="reader">数据阅读器</param>
        /// <returns>集合</returns>
        public IList<TEntity> ConvertSomeToList<TEntity>(IDataReader reader) where TEntity : IEntity, new()
        {
            return this.ConvertSomeToList<TEntity>(reader, string.Empty);
        }

        /// <summary>
        /// 转换实体
        /// </summary>
        /// <typeparam name="TEntity">实体类型</typeparam>
        /// <param name="reader">数据阅读器</param>
        /// <param name="prefix">前缀</param>
        /// <returns>实体</returns>
        public TEntity ConvertSomeToEntity<TEntity>(IDataReader reader, string prefix) where TEntity : IEntity, new()
        {
            // Unlike ConvertToEntity, the reader's columns drive the mapping. Columns with no
            // matching property are ignored, properties with no column keep their constructed
            // defaults, and ColumnAttribute is not required.
            TEntity entity = default(TEntity);
            if (reader.Read())
            {
                entity = new TEntity();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    string name = reader.GetName(i);
                    TableInfo info = this.GetInfo(entity.GetType());
                    foreach (FastPropertyInfo property in info.Properties)
                    {
                        // Matching is an exact, case-sensitive string comparison of prefix plus
                        // property name against the column name; with prefix 'a_', column a_Title
                        // fills Title, while column Title or a_title does not.
                        if (prefix + property.Property.Name != name) continue;

                        property.Set(entity, this.ConvertValue(property.Property.PropertyType, reader[i]));
                        // Stops at the first matching property, so each column sets at most one
                        // property.
                        break;
                    }
                }
            }
            return entity;
        }

        /// <summary>
        /// 转换实体集合
        /// </summary>
        /// <typeparam name="TEntity">实体类型</typeparam>
        /// <param name="reader">数据阅读器</param>
        /// <param name="prefix">前缀</param>
        /// <returns>集合</returns>
        public IList<TEntity> ConvertSomeToList<TEntity>(IDataReader reader, string prefix) where TEntity : IEntity, new()
        {
            IList<TEntity> list = new List<TEntity>();
            // Applies the same column-driven mapping to every row; an empty result yields an empty
            // list.
            while (reader.Read())
            {
                TEntity entity = new TEntity();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    string name = reader.GetName(i);
                    TableInfo info = this.GetInfo(entity.GetType());
                    foreach (FastPropertyInfo property in info.Properties)
                    {
                        if (prefix + property.Property.Name != name) continue;

                        property.Set(entity, this.ConvertValue(property.Property.PropertyType, reader[i]));
                        break;
                    }
                }
                list.Add(entity);
            }
            return list;
        }

        /// <summary>
        /// 获取实体属性名的属性值
        /// </summary>
        /// <param name="entity">实体</param>
        /// <param name="name">属性名</param>
        /// <returns>属性值</returns>
        public object GetPropertyValue(IEntity entity, string name)
        {
            // Looks the property up by exact name among the type's fast properties and uses the
            // first match.
            FastPropertyInfo property = entity.GetType().GetFastProperties().FirstOrDefault(f => f.Property.Name == name);

            object value = null;
            // An unknown name yields null rather than an error, the same result as a found
            // property holding null, so callers cannot tell the two apart.
            if (property != null)
            {
                value = property.Get(entity);
            }

            return value;
        }

        /// <summary>
        /// 获取实体属性名的属性值
        /// </summary>
        /// <typeparam name="VType">属性类型</typeparam>
        /// <param name="entity">实体</param>
        /// <param name="name">属性名</param>
        /// <returns>属性值</returns>
        public VType GetPropertyValue<VType>(IEntity entity, string name)
        {
            object value = this.GetPropertyValue(entity, name);
            // A null value, whether the property is missing or holds null, gives default(VType),
            // e.g. 0 for int.
            if (value == null) return default(VType);

            // For value types this is an unboxing cast, so VType must be the property's exact
            // type: a boxed int read as long throws InvalidCastException.
            return (VType)this.GetPropertyValue(entity, name);
        }

        /// <summary>
        /// 设置实体属性值
        /// </summary>
        /// <param name="entity">实体</param>
        /// <param name="name">属性名</param>
        /// <param name="value">值</param>
        public void SetPropertyValue(IEntity entity, string name, object value)
        {
            // Uses the same exact-name lookup as GetPropertyValue; an unknown name is silently
            // ignored and nothing is set.
            FastPropertyInfo property = entity.GetType().GetFastProperties().FirstOrDefault(f => f.Property.Name == name);

            if (property != null)
            {
                property.Set(entity, value);
            }
        }

        /// <summary>
        /// 转换类型
        /// </summary>
        /// <param name="type">类型</param>
        /// <returns>目标类型</returns>
        private DbType ConvertType(DataType type)
        {
            // Any DataType value not handled by a case below falls back to DbType.String.
            DbType returnType = DbType.String;
            switch (type)
            {
                case DataType.Binary:
                    returnType = DbType.Binary;
                    break;
                case DataType.Bit:
                    returnType = DbType.Boolean;
                    break;
                case DataType.Char:
                    returnType = DbType.String;
                    break;
                case DataType.Date:
                    returnType = DbType.DateTime;
                    break;
                case DataType.DateTime:
                    returnType = DbType.DateTime;
                    break;
                case DataType.Decimal:
                    returnType = DbType.Decimal;
                    break;
                case DataType.Double:
                    returnType = DbType.Double;
                    break;
                case DataType.Float:
                    returnType = DbType.Double;
                    break;
                case DataType.GUID:
                    returnType = DbType.Guid;
                    break;
                case DataType.Image:
                    returnType = DbType.Binary;
                    break;
                case DataType.Int16:
                    returnType = DbType.Int16;
                    break;
                case DataType.Int32:
                    returnType = DbType.Int32;
                    break;
                case DataType.Int4:
                    returnType = DbType.Int16;
                    break;
                case DataType.Int64:
                    returnType = DbType.Int64;
                    break;
                case DataType.Int8:
                    returnType = DbType.Int16;
                    break;
                case DataType.Text:
                    returnType = DbType.String;
                    break;
                case DataType.UnsignedInt16:
                    returnType = DbType.UInt16;
                    break;
                case DataType.UnsignedInt32:
                    returnType = DbType.UInt32;
                    break;
                case DataType.UnsignedInt4:
                    returnType = DbType.UInt16;
                    break;
                case DataType.UnsignedInt8:
                    returnType = DbType.UInt16;
                    break;
                case DataType.VarChar:
                    returnType = DbType.String;
                    break;
            }
            return returnType;
        }

        /// <summary>
        /// 转换值
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="value">值</param>
        /// <returns>转换后的值</returns>
        private object ConvertValue(Type type, object value)
        {
            // SQL NULL arrives as DBNull.Value and is turned into null before any conversion is
            // tried.
            if (value == DBNull.Value) return null;

            // Convert.ChangeType converts through IConvertible: a boxed long 42 becomes int 42 for
            // an int property, while a value out of the target's range throws OverflowException.
            return Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type);
        }

        /// <summary>
        /// 转换值
        /// </summary>
        /// <typeparam name="VType">值类型</typeparam>
        /// <param name="type">类型</param>
        /// <param name="value">值</param>
        /// <returns>转换后的值</returns>
        public VType ConvertValue<VType>(Type type, object value)
        {
            object convertValue = this.ConvertValue(type, value);

            // A null from the private overload becomes default(VType), so a DBNull read as int
            // gives 0.
            if (convertValue == null) return default(VType);

            // The value was converted to type, not to VType, so this cast succeeds only when the
            // two agree.
            return (VType)convertValue;
        }
    }
}
