/*
 * Runs SQL through the command and data adapter that an IDbProvider owns, builds parameterized
 * insert and update statements from the column and table attributes on entities, and copies result
 * rows back onto entity properties. Every execute method first overwrites the provider's shared
 * command text and parameter list, so one provider serves one statement at a time. The insert and
 * update builders return SQL together with a matching parameter array, meant to be passed on to
 * ExecuteNonQuery. Row mapping goes through EntityFactory and the cached FastPropertyInfo list,
 * and every value read from the database passes through ConvertValue.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Reflection;

using BeldeRia.Core.Data;
using BeldeRia.Core.Entities;
using BeldeRia.Core.Reflection;


namespace BeldeRia.Data.SqlServer
{
    public sealed class SqlHelper : BaseEntityHelper, IDbHelper
    {
        /// <summary>
        /// Backing field for the lazily created shared instance; it stays null until Instance is
        /// first read.
        /// </summary>
        private static SqlHelper instance = null;

        public static SqlHelper Instance
        {
            get {
                // The first read of Instance creates the helper, and every later read returns that
                // same object.
                if (instance == null)
                {
                    instance = new SqlHelper();
                }
                return instance;
            }
        }

        public int ExecuteNonQuery(IDbProvider provider, string sqlString)
        {
            return ExecuteNonQuery(provider, sqlString, null);
        }

        public int ExecuteNonQuery(IDbProvider provider, string sqlString, params IDataParameter[] sqlParas)
        {
            provider.Command.CommandText = sqlString;
            // The provider's command is reused from call to call, so the parameters of the
            // previous statement are cleared before this call's parameters are added.
            provider.Command.Parameters.Clear();
            provider.Command.Parameters.AddRange(sqlParas);
            provider.AddQuery();
            // Returns the driver's affected-row count for the statement.
            return provider.Command.ExecuteNonQuery();
        }

        public object ExecuteScalar(IDbProvider provider, string sqlString)
        {
            return ExecuteScalar(provider, sqlString, null);
        }

        public object ExecuteScalar(IDbProvider provider, string sqlString, params IDataParameter[] sqlParas)
        {
            provider.Command.CommandText = sqlString;
            provider.Command.Parameters.Clear();
            provider.Command.Parameters.AddRange(sqlParas);
            provider.AddQuery();
            // Returns the first column of the first row, or whatever the driver gives when there
            // is no row.
            return provider.Command.ExecuteScalar();
        }

        public IDataReader ExecuteDataReader(IDbProvider provider, string sqlString)
        {
            return ExecuteDataReader(provider, sqlString, null);
        }

        public IDataReader ExecuteDataReader(IDbProvider provider, string sqlString, params IDataParameter[] sqlParas)
        {
            provider.Command.CommandText = sqlString;
            provider.Command.Parameters.Clear();
            provider.Command.Parameters.AddRange(sqlParas);
            provider.AddQuery();
            // The reader stays bound to the provider's connection, so the caller must read and
            // close it before the provider runs another statement.
            return provider.Command.ExecuteReader();
        }

        public DataTable ExecuteDataTable(IDbProvider provider, string sqlString)
        {
            return ExecuteDataTable(provider, sqlString, null);
        }

        public DataTable ExecuteDataTable(IDbProvider provider, string sqlString, params IDataParameter[] sqlParas)
        {
            provider.Command.CommandText = sqlString;
            provider.Command.Parameters.Clear();
            provider.Command.Parameters.AddRange(sqlParas);
            DataSet ds = new DataSet();
            // The adapter fills from the provider's command, which is why the text and parameters
            // are set on that command first rather than on the adapter.
            provider.DataAdapter.Fill(ds);
            provider.AddQuery();
            // Only the first result set is returned, so the statement must produce at least one;
            // any further result sets filled into the DataSet are dropped.
            return ds.Tables[0];
        }

        public IDataParameter CreateParameter(string name)
        {
            return CreateParameter(name, null);
        }

        public IDataParameter CreateParameter(string name, object value)
        {
            SqlParameter param = new SqlParameter(name, value);
            return param;
        }

        public IDataParameter CreateParameter(string name, DataType type)
        {
            SqlParameter param = new SqlParameter(name, ConvertType(type));
            return param;
        }

        public IDataParameter CreateParameter(string name, DataType type, int size)
        {
            SqlParameter param = new SqlParameter(name, ConvertType(type));
            // A size of zero or less leaves Size unset, so the driver's own size for the type
            // applies.
            if (size > 0) param.Size = size;
            return param;
        }

        public IDataParameter CreateParameter(string name, DataType type, int size, object value)
        {
            SqlParameter param = new SqlParameter(name, ConvertType(type));
            if (size > 0) param.Size = size;
            // The value is assigned after the type is fixed, so the declared SqlDbType is kept
            // rather than inferred from the value as in the name-and-value overload.
            param.Value = value;
            return param;
        }

        public IDataParameter CreateParameter(string name, DataType type, object value)
        {
            SqlParameter param = new SqlParameter(name, ConvertType(type));
            param.Value = value;
            return param;
        }

        public string CreateInsertSql(IEntity entity, out IDataParameter[] paras)
        {
            StringBuilder sqlString = new StringBuilder();
            StringBuilder sqlValue = new StringBuilder();
            ColumnAttribute[] column = GetColumnInfo(entity);
            TableAttribute table = GetTableInfo(entity);
            List<IDataParameter> list = new List<IDataParameter>();

            // Columns and placeholders are built in two buffers and joined at the end, so both
            // lists always come out in the same order as the parameter list.
            sqlString.AppendFormat("insert into [{0}](", table.Name);
            sqlValue.Append(" values(");
            foreach (ColumnAttribute attr in column)
            {
                // Auto-increment columns are left out entirely because the database generates
                // their values; this assumes at least one column is not auto-increment, otherwise
                // the trailing-comma removal below eats the opening parentheses.
                bool value = attr.AutoIncrement;
                if (!value)
                {
                    sqlString.AppendFormat("[{0}]", attr.Name);
                    sqlString.Append(",");
                    sqlValue.Append("@" + attr.Name + ",");
                    // Each parameter is named after its column and takes its value from the entity
                    // property of the same name; a column with no matching property gets a null
                    // value.
                    list.Add(CreateParameter("@" + attr.Name, attr.Type, attr.Length, GetPropertyValue(entity, attr.Name)));
                }
            }
            // Drops the trailing comma from each list. Example: table Post with Id auto-increment,
            // Title and Body gives "insert into [Post]([Title],[Body]) values(@Title,@Body)" with
            // parameters @Title and @Body.
            sqlString.Remove(sqlString.Length - 1, 1);
            sqlValue.Remove(sqlValue.Length - 1, 1);
            sqlString.Append(")");
            sqlValue.Append(")");

            paras = list.ToArray();

            return sqlString.ToString() + sqlValue.ToString();
        }

        public string CreateUpdateSql(IEntity entity, out IDataParameter[] paras)
        {
            StringBuilder sqlString = new StringBuilder();
            string where = string.Empty;
            ColumnAttribute[] column = GetColumnInfo(entity);
            TableAttribute table = GetTableInfo(entity);
            List<IDataParameter> list = new List<IDataParameter>();

            sqlString.AppendFormat("update [{0}] set ", table.Name);
            foreach (ColumnAttribute attr in column)
            {
                // A primary-key column goes into the where clause instead of the set list; if
                // several are marked, each overwrites where, so only the last one is kept.
                bool value = attr.PrimaryKey;
                if (value)
                {
                    where = string.Format(" where [{0}]=@{0}", attr.Name);
                }
                else
                {
                    // Each set entry ends with a comma and a space, which is why two characters
                    // are trimmed below.
                    sqlString.AppendFormat("[{0}]=@{0}, ", attr.Name);
                }
                // Parameters are added for every column, key included, so the key's parameter
                // supplies the where clause value.
                list.Add(CreateParameter("@" + attr.Name, attr.Type, attr.Length, GetPropertyValue(entity, attr.Name)));
            }
            // Example: Post with key Id, then Title and Body gives "update [Post] set
            // [Title]=@Title, [Body]=@Body where [Id]=@Id". With no primary-key column, where
            // stays empty and the statement has no where clause.
            sqlString.Remove(sqlString.Length - 2, 2);
            sqlString.Append(where);

            paras = list.ToArray();

            return sqlString.ToString();
        }

        public string CreateSelectParameters(IEntity entity, string tableName)
        {
            StringBuilder sqlString = new StringBuilder();
            if (!string.IsNullOrEmpty(tableName)) tableName += ".";
            else tableName = string.Empty;
            ColumnAttribute[] column = GetColumnInfo(entity);
            LinkTableAttribute[] link = GetLinkTable(entity);
            LinkTablesAttribute[] links = GetLinkTables(entity);

            foreach (ColumnAttribute attr in column)
            {
                sqlString.AppendFormat("{0}.{1} as {2},", tableName, attr.Name, attr.Name);
            }
            foreach (LinkTableAttribute attr in link)
            {
                sqlString.AppendFormat("{0}.{1} as {2}_{3},", attr.Name);
            }

            return string.Empty;
        }

        public EType ConvertToEntity<EType>(IDataReader reader) where EType : IEntity, new()
        {
            return this.ConvertToEntity<EType>(reader, string.Empty);
        }

        public IList<EType> ConvertToList<EType>(IDataReader reader) where EType : IEntity, new()
        {
            return this.ConvertToList<EType>(reader, string.Empty);
        }

        /// <summary>
        /// Reads at most one row and returns default(EType), null for a class, when the reader is
        /// already exhausted.
        /// </summary>
        public EType ConvertToEntity<EType>(IDataReader reader, string prefix) where EType : IEntity, new()
        {
            EType entity = default(EType);
            if (reader.Read())
            {
                entity = EntityFactory.CreateInstance<EType>();
                FastPropertyInfo[] properties = GetInfo(entity.GetType()).Properties;
                foreach (FastPropertyInfo property in properties)
                {
                    // Only properties carrying ColumnAttribute are filled, each from the field
                    // named prefix plus property name; prefix "Author_" and property Name read
                    // field "Author_Name". Every such property needs a matching field in the
                    // result.
                    if (property.Property.GetCustomAttributes(typeof(ColumnAttribute), false).Length > 0)
                        property.Set(entity, ConvertValue(property.Property.PropertyType, reader[prefix + property.Property.Name]));
                }
            }
            return entity;
        }

        public IList<EType> ConvertToList<EType>(IDataReader reader, string prefix) where EType : IEntity, new()
        {
            IList<EType> list = new List<EType>();
            while (reader.Read())
            {
                EType entity = EntityFactory.CreateInstance<EType>();
                // The property list is looked up by typeof(EType) here, whereas the single-row
                // version looks it up by the runtime type of the created instance.
                FastPropertyInfo[] properties = GetInfo(typeof(EType)).Properties;
                foreach (FastPropertyInfo property in properties)
                {
                    if (property.Property.GetCustomAttributes(typeof(ColumnAttribute), false).Length > 0)
                        property.Set(entity, ConvertValue(property.Property.PropertyType, reader[prefix + property.Property.Name]));
                }
                // Rows are added in reader order; an empty result gives an empty list, never null.
                list.Add(entity);
            }
            return list;
        }

        public EType ConvertSomeToEntity<EType>(IDataReader reader) where EType : IEntity, new()
        {
            return this.ConvertSomeToEntity<EType>(reader, string.Empty);
        }

        public IList<EType> ConvertSomeToList<EType>(IDataReader reader) where EType : IEntity, new()
        {
            return this.ConvertSomeToList<EType>(reader, string.Empty);
        }

        /// <summary>
        /// Unlike ConvertToEntity, this maps only the fields the query actually returned, so a
        /// partial select list works, and any public property can be filled, not only ones marked
        /// with ColumnAttribute.
        /// </summary>
        public EType ConvertSomeToEntity<EType>(IDataReader reader, string prefix) where EType : IEntity, new()
        {
            EType entity = default(EType);
            if (reader.Read())
            {
                entity = EntityFactory.CreateInstance<EType>();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    string name = reader.GetName(i);
                    FastPropertyInfo[] properties = GetInfo(entity.GetType()).Properties;
                    foreach (FastPropertyInfo property in properties)
                    {
                        // The field name must equal prefix plus property name exactly, case
                        // included; fields with no matching property are skipped.
                        if (prefix + property.Property.Name == name)
                        {
                            property.Set(entity, ConvertValue(property.Property.PropertyType, reader[i]));
                            // Stops at the first property that matches, so each field sets at most
                            // one property.
                            break;
                        }
                    }
                }
            }
            return entity;
        }

        public IList<EType> ConvertSomeToList<EType>(IDataReader reader, string prefix) where EType : IEntity, new()
        {
            IList<EType> list = new List<EType>();
            // Same field-driven matching as ConvertSomeToEntity, repeated for every row until the
            // reader is exhausted.
            while (reader.Read())
            {
                EType entity = EntityFactory.CreateInstance<EType>();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    string name = reader.GetName(i);
                    FastPropertyInfo[] properties = GetInfo(entity.GetType()).Properties;
                    foreach (FastPropertyInfo property in properties)
                    {
                        if (prefix + property.Property.Name == name)
                        {
                            property.Set(entity, ConvertValue(property.Property.PropertyType, reader[i]));
                            break;
                        }
                    }
                }
                list.Add(entity);
            }
            return list;
        }

        public object GetPropertyValue(IEntity entity, string name)
        {
            // Looks up a public instance property by name on the entity's runtime type; an unknown
            // name yields null rather than an error.
            PropertyInfo prop = entity.GetType().GetProperty(name);
            object value = null;
            if (prop != null)
            {
                value = prop.GetValue(entity, null);
            }
            return value;
        }

        public VType GetPropertyValue<VType>(IEntity entity, string name)
        {
            // A missing property or a null value gives default(VType), for example 0 for int;
            // otherwise the value is cast directly, so VType must match the property's actual
            // type.
            if (GetPropertyValue(entity, name) == null) return default(VType);
            return (VType)GetPropertyValue(entity, name);
        }

        public void SetPropertyValue(IEntity entity, string name, object value)
        {
            PropertyInfo prop = entity.GetType().GetProperty(name);
            // An unknown property name is ignored, so nothing is set and no error is raised.
            if (prop != null)
            {
                prop.SetValue(entity, value, null);
            }
        }

        private SqlDbType ConvertType(DataType type)
        {
            // BigInt is the fallback for any DataType value not listed in the switch.
            SqlDbType newType = SqlDbType.BigInt;
            switch (type)
            {
                case DataType.Binary: { newType = SqlDbType.Binary; break; }
                case DataType.Bit: { newType = SqlDbType.Bit; break; }
                case DataType.Char: { newType = SqlDbType.Char; break; }
                case DataType.Date: { newType = SqlDbType.Date; break; }
                case DataType.DateTime: { newType = SqlDbType.DateTime; break; }
                case DataType.Decimal: { newType = SqlDbType.Decimal; break; }
                case DataType.Float: { newType = SqlDbType.Float; break; }
                // Double and Float both map to the same SQL Server type.
                case DataType.Double: { newType = SqlDbType.Float; break; }
                case DataType.GUID: { newType = SqlDbType.UniqueIdentifier; break; }
                case DataType.Image: { newType = SqlDbType.Image; break; }
                case DataType.Int4: { newType = SqlDbType.TinyInt; break; }
                case DataType.Int32: { newType = SqlDbType.Int; break; }
                case DataType.Int16: { newType = SqlDbType.SmallInt; break; }
                case DataType.Int64: { newType = SqlDbType.BigInt; break; }
                case DataType.Int8: { newType = SqlDbType.TinyInt; break; }
                case DataType.Text: { newType = SqlDbType.NText; break; }
                case DataType.UnsignedInt32: { newType = SqlDbType.BigInt; break; }
                case DataType.UnsignedInt16: { newType = SqlDbType.Int; break; }
                case DataType.VarChar: { newType = SqlDbType.NVarChar; break; }
            }
            return newType;
        }

        private object ConvertValue(Type type, object value)
        {
            // Database nulls become a null reference; anything else is converted with
            // Convert.ChangeType to the target property type.
            if (value == DBNull.Value) return null;
            return Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type);
        }

        public VType ConvertValue<VType>(Type type, object value)
        {
            object result = ConvertValue(type, value);
            // A database null comes back as default(VType), for example 0 for int or null for
            // string.
            if (result == null) return default(VType);
            return (VType)result;
        }
    }
}
