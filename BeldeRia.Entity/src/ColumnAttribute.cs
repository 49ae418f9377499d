/*
 * Describes one table column for a property: its name, DataType, length, nullability, default
 * value and key flags, all read back by reflection from the property it decorates.
 */
namespace BeldeRia.Entity
{
    using System;

    /// <summary>
    /// Only Name and Type are constructor arguments. The rest are set as named arguments where the
    /// attribute is used, and C# applies those after the constructor runs, so they override the
    /// defaults set there.
    /// </summary>
    public class ColumnAttribute : Attribute
    {
        private string _name;
        private DataType _type;
        private int _length;
        private string _intro;
        private bool _canNull;
        private object _default;
        private bool _primaryKey;
        private bool _autoIncrement;

        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
            }
        }

        public DataType Type
        {
            get
            {
                return this._type;
            }
            set
            {
                this._type = value;
            }
        }

        /// <summary>
        /// Length stays -1 when the usage gives none, as on the Text and DateTime columns such as
        /// content and posttime in lb_comment.
        /// </summary>
        public int Length
        {
            get
            {
                return this._length;
            }
            set
            {
                this._length = value;
            }
        }

        public string Intro
        {
            get
            {
                return this._intro;
            }
            set
            {
                this._intro = value;
            }
        }

        public bool CanNull
        {
            get
            {
                return this._canNull;
            }
            set
            {
                this._canNull = value;
            }
        }

        /// <summary>
        /// Default is typed object so it can hold a value of any column type. The constructor
        /// leaves it null, and none of the entity classes here set it.
        /// </summary>
        public object Default
        {
            get
            {
                return this._default;
            }
            set
            {
                this._default = value;
            }
        }

        public bool PrimaryKey
        {
            get
            {
                return this._primaryKey;
            }
            set
            {
                this._primaryKey = value;
            }
        }

        public bool AutoIncrement
        {
            get
            {
                return this._autoIncrement;
            }
            set
            {
                this._autoIncrement = value;
            }
        }

        /// <summary>
        /// Example: Column("title", DataType.VarChar, Length=510) ends with Length 510, CanNull
        /// true, PrimaryKey and AutoIncrement false and Intro empty, since only Length was named.
        /// </summary>
        public ColumnAttribute(string name, DataType type)
        {
            this.Name = name;
            this.Type = type;
            this.Length = -1;
            this.Intro = string.Empty;
            this.CanNull = true;
            this.Default = null;
            this.PrimaryKey = false;
            this.AutoIncrement = false;
        }
    }
}
