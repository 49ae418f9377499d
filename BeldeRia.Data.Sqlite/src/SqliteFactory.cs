/*
 * Hands out the SQLite implementation of each data-access interface behind IFactory. Each accessor
 * property creates its object on first use and keeps it in a static field, so every SqliteFactory
 * instance returns that same object afterwards. CreateDbProvider makes a new SqliteProvider on
 * every call, and DbHelper always returns SqliteHelper.Instance. The accessor classes shown take
 * the provider as an argument on each method, so a provider from CreateDbProvider can be paired
 * with any of them.
 */
namespace BeldeRia.Data.Sqlite
{
    /// <summary>
    /// Sqlite 数据访问工厂类
    /// </summary>
    public sealed class SqliteFactory : IFactory
    {
        /// <summary>
        /// These fields are static, not per instance, so each accessor object is shared by all
        /// factory instances once created. A null field means that accessor has not been requested
        /// yet.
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

        #region IFactory 成员

        /// <summary>
        /// Unlike the accessors, this is never cached, so each call yields a separate provider
        /// object.
        /// </summary>
        public IDbProvider CreateDbProvider()
        {
            return new SqliteProvider();
        }

        public IDbHelper DbHelper
        {
            // Returns the single helper that the accessor classes also use for building and
            // running SQL.
            get { return SqliteHelper.Instance; }
        }

        public IArchive Archive
        {
            get
            {
                // This null check is the lazy creation step: the first read creates SqliteArchive,
                // and later reads return the same object. Every property below follows the same
                // pattern with its own field.
                if (archive == null)
                    archive = new SqliteArchive();

                return archive;
            }
        }

        public IBlog Blog
        {
            get
            {
                if (blog == null)
                    blog = new SqliteBlog();

                return blog;
            }
        }

        public ICategory Category
        {
            get
            {
                if (category == null)
                    category = new SqliteCategory();

                return category;
            }
        }

        public IComment Comment
        {
            get
            {
                if (comment == null)
                    comment = new SqliteComment();

                return comment;
            }
        }

        public IConfig Config
        {
            get
            {
                if (config == null)
                    config = new SqliteConfig();

                return config;
            }
        }

        public IFile File
        {
            get
            {
                if (file == null)
                    file = new SqliteFile();

                return file;
            }
        }

        public IImage Image
        {
            get
            {
                if (image == null)
                    image = new SqliteImage();

                return image;
            }
        }

        public IImageType ImageType
        {
            get
            {
                if (imagetype == null)
                    imagetype = new SqliteImageType();

                return imagetype;
            }
        }

        public ILog Log
        {
            get
            {
                if (log == null)
                    log = new SqliteLog();

                return log;
            }
        }

        public IState State
        {
            get
            {
                if (state == null)
                    state = new SqliteState();

                return state;
            }
        }

        public ITag Tag
        {
            get
            {
                if (tag == null)
                    tag = new SqliteTag();

                return tag;
            }
        }

        public ITrack Track
        {
            get
            {
                if (track == null)
                    track = new SqliteTrack();

                return track;
            }
        }

        public IUser User
        {
            get
            {
                if (user == null)
                    user = new SqliteUser();

                return user;
            }
        }

        public IUserInfo UserInfo
        {
            get
            {
                if (userinfo == null)
                    userinfo = new SqliteUserInfo();

                return userinfo;
            }
        }

        public IUserType UserType
        {
            get
            {
                if (usertype == null)
                    usertype = new SqliteUserType();

                return usertype;
            }
        }

        public IVisiter Visiter
        {
            get
            {
                if (visiter == null)
                    visiter = new SqliteVisiter();

                return visiter;
            }
        }

        public IFriendLink FriendLink
        {
            get
            {
                // The class created here is SqliteFrindLink, as declared, while the property and
                // interface are named FriendLink.
                if (friendlink == null)
                    friendlink = new SqliteFrindLink();

                return friendlink;
            }
        }
        #endregion
    }
}
