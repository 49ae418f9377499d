/*
 * Hands out the SQLite implementations of the data-access interfaces. Each table accessor is
 * created the first time its property is read and is then kept in a static field. Every
 * SqliteFactory instance therefore returns that same object afterwards. The shown accessor classes
 * keep no fields and take the provider as a method argument, so one shared object serves all
 * callers. CreateDbProvider, by contrast, returns a new SqliteProvider on every call, and DbHelper
 * always returns the single SqliteHelper.Instance.
 */
using BeldeRia.Data;

namespace BeldeRia.Data.Sqlite
{
    public sealed class SqliteFactory : IFactory
    {
        #region 创建数据库提供程序对象
        /// <summary>
        /// 创建数据库提供程序对象
        /// </summary>
        /// <returns>数据库提供程序对象</returns>
        public IDbProvider CreateDbProvider()
        {
            // Each call gets its own provider, whose connection and transaction are only created
            // when first used; the caller is responsible for closing or disposing it, which is
            // what commits the work.
            return new SqliteProvider();
        }
        #endregion

        #region 获得数据库帮助类接口
        /// <summary>
        /// 获得数据库帮助类接口
        /// </summary>
        public IDbHelper DbHelper
        {
            // Returns the shared helper rather than a new one, so code using the factory and the
            // accessor classes both go through SqliteHelper.Instance.
            get { return SqliteHelper.Instance; }
        }
        #endregion

        #region 静态实例
        /// <summary>
        /// One static cache field per accessor; each starts null and is filled by its property
        /// getter below, and being static it outlives any one factory instance.
        /// </summary>
        private static IArchive archive = null;
        private static IBlog blog = null;
        private static ICategory category = null;
        private static IComment comment = null;
        private static IConfig config = null;
        private static IFile file = null;
        private static IImage image = null;
        private static IImageType imagetype = null;
        private static ILog log = null;
        private static IState state = null;
        private static ITag tag = null;
        private static ITrack track = null;
        private static IUser user = null;
        private static IUserInfo userinfo = null;
        private static IUserType usertype = null;
        private static IVisiter visiter = null;
        private static IFriendLink friendlink = null;
        #endregion

        #region IArchive 成员

        public IArchive Archive
        {
            get
            {
                // Null means not yet created: the first read creates the object and later reads
                // return the stored one. Every property below repeats this pattern with its own
                // field.
                if (archive == null)
                {
                    archive = new SqliteArchive();
                }
                return archive;
            }
        }

        #endregion

        #region IBlog 成员

        public IBlog Blog
        {
            get
            {
                if (blog == null)
                {
                    blog = new SqliteBlog();
                }
                return blog;
            }
        }

        #endregion

        #region ICategory 成员

        public ICategory Category
        {
            get
            {
                if (category == null)
                {
                    category = new SqliteCategory();
                }
                return category;
            }
        }

        #endregion

        #region IComment 成员

        public IComment Comment
        {
            get
            {
                if (comment == null)
                {
                    // The comment accessor has no fields, so one shared instance can serve all
                    // callers and all providers.
                    comment = new SqliteComment();
                }
                return comment;
            }
        }

        #endregion

        #region IConfig 成员

        public IConfig Config
        {
            get
            {
                if (config == null)
                {
                    config = new SqliteConfig();
                }
                return config;
            }
        }

        #endregion

        #region IFile 成员

        public IFile File
        {
            get
            {
                if (file == null)
                {
                    file = new SqliteFile();
                }
                return file;
            }
        }

        #endregion

        #region IImage 成员

        public IImage Image
        {
            get
            {
                if (image == null)
                {
                    image = new SqliteImage();
                }
                return image;
            }
        }

        #endregion

        #region IImageType 成员

        public IImageType ImageType
        {
            get
            {
                if (imagetype == null)
                {
                    imagetype = new SqliteImageType();
                }
                return imagetype;
            }
        }

        #endregion

        #region ILog 成员

        public ILog Log
        {
            get
            {
                if (log == null)
                {
                    log = new SqliteLog();
                }
                return log;
            }
        }

        #endregion

        #region IState 成员

        public IState State
        {
            get
            {
                if (state == null)
                {
                    // This getter fills the static field named state, not a parameter; the same
                    // name is used for CommentState arguments elsewhere.
                    state = new SqliteState();
                }
                return state;
            }
        }

        #endregion

        #region ITag 成员

        public ITag Tag
        {
            get
            {
                if (tag == null)
                {
                    tag = new SqliteTag();
                }
                return tag;
            }
        }

        #endregion

        #region ITrack 成员

        public ITrack Track
        {
            get
            {
                if (track == null)
                {
                    track = new SqliteTrack();
                }
                return track;
            }
        }

        #endregion

        #region IUser 成员

        public IUser User
        {
            get
            {
                if (user == null)
                {
                    user = new SqliteUser();
                }
                return user;
            }
        }

        #endregion

        #region IUserInfo 成员

        public IUserInfo UserInfo
        {
            get
            {
                if (userinfo == null)
                {
                    userinfo = new SqliteUserInfo();
                }
                return userinfo;
            }
        }

        #endregion

        #region IUserType 成员

        public IUserType UserType
        {
            get
            {
                if (usertype == null)
                {
                    usertype = new SqliteUserType();
                }
                return usertype;
            }
        }

        #endregion

        #region IVisiter 成员

        public IVisiter Visiter
        {
            get
            {
                if (visiter == null)
                {
                    visiter = new SqliteVisiter();
                }
                return visiter;
            }
        }

        #endregion

        #region IFriendLink 成员

        public IFriendLink FriendLink
        {
            get
            {
                if (friendlink == null)
                {
                    // The friend-link property returns a SqliteFrindLink, the class name as it is
                    // spelled in this assembly.
                    friendlink = new SqliteFrindLink();
                }
                return friendlink;
            }
        }

        #endregion
    }
}
