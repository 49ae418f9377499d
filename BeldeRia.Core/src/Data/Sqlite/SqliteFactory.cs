/*
 * Supplies the SQLite implementations of the data-layer interfaces through the IFactory contract.
 * CreateDbProvider builds a new provider on every call, and DbHelper hands back SqliteHelper's
 * shared Instance. Each remaining property creates its data-access object on first read and keeps
 * it in a static field. Because those fields are static, every SqliteFactory instance in the
 * process returns the same object for a given property, so callers share whatever those objects
 * hold.
 */
using BeldeRia.Core.Data;
using BeldeRia.Core.Data.Sqlite;
namespace BeldeRia.Core.Data.Sqlite
{
	/// <summary>
	/// 数据层实现工厂
	/// </summary>
	public sealed class SqliteFactory : IFactory
	{
        #region Sqlite
        /// <summary>
        /// Not cached: each call returns a new SqliteProvider, unlike the data-access properties
        /// below.
        /// </summary>
        public IDbProvider CreateDbProvider()
        {
            return new SqliteProvider();
        }

        public IDbHelper DbHelper
        {
            get
            {
                // Returns SqliteHelper's own Instance member rather than a field of this class, so
                // the helper's lifetime is decided by SqliteHelper, not by this factory.
                return SqliteHelper.Instance;
            }
        }

        /// <summary>
        /// Static, so the cached archive outlives any single factory instance; null means it has
        /// not been created yet.
        /// </summary>
        private static IArchive archive = null;
        public IArchive Archive
        {
            get
            {
                // Construction happens on the first read only, and later reads return the same
                // object. Every property below follows this create-once pattern with its own
                // static field.
                if (archive == null)
                {
                    archive = new SqliteArchive();
                }
                return archive;
            }
        }

        private static IBlog blog = null;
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

        private static ICategory category = null;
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

        /// <summary>
        /// Comment access is shared the same way: one SqliteComment serves all factory instances
        /// once it is created.
        /// </summary>
        private static IComment comment = null;
        public IComment Comment
        {
            get
            {
                if (comment == null)
                {
                    comment = new SqliteComment();
                }
                return comment;
            }
        }

        private static IConfig config = null;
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

        private static IFile file = null;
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

        /// <summary>
        /// Image and ImageType below are cached in separate fields, so each builds its own object
        /// independently.
        /// </summary>
        private static IImage image = null;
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

        private static IImageType imagetype = null;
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

        /// <summary>
        /// The log object returned here is created once and then reused by every caller in the
        /// process.
        /// </summary>
        private static ILog log = null;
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

        private static IState state = null;
        public IState State
        {
            get
            {
                if (state == null)
                {
                    state = new SqliteState();
                }
                return state;
            }
        }

        private static ITag tag = null;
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

        private static ITrack track = null;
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

        /// <summary>
        /// User, UserInfo and UserType each hold a distinct cached object, so reading one never
        /// creates the others.
        /// </summary>
        private static IUser user = null;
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

        private static IUserInfo userinfo = null;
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

        private static IUserType usertype = null;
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

        /// <summary>
        /// Visiter follows the same first-read creation, with the result kept in the static visiter
        /// field.
        /// </summary>
        private static IVisiter visiter = null;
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

        private static IFriendLink friendlink = null;
        public IFriendLink FriendLink
        {
            get
            {
                if (friendlink == null)
                {
                    // The concrete type built for IFriendLink is SqliteFrindLink, and this one
                    // instance is returned on every later read.
                    friendlink = new SqliteFrindLink();
                }
                return friendlink;
            }
        }
        #endregion Sqlite
	}
}
