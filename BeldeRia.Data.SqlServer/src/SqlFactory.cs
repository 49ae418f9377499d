/*
 * Supplies the SQL Server implementations of the data-access interfaces. Each service property
 * creates its implementation on first read and keeps it in a static field, so every SqlFactory
 * instance hands out the same service objects. CreateDbProvider builds a new SqlProvider on every
 * call, and DbHelper always returns the shared SqlHelper.Instance.
 */
using BeldeRia.Core.Data;

namespace BeldeRia.Data.SqlServer
{
    public sealed class SqlFactory : IFactory
    {
        // 服务实例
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

        /// <summary>
        /// Providers are not cached like the services below. Each call yields a separate
        /// SqlProvider, which callers then pass into service methods such as those of SqlBlog.
        /// </summary>
        public IDbProvider CreateDbProvider()
        {
            return new SqlProvider();
        }

        /// <summary>
        /// Returns the single SqlHelper instance that the service classes also use to build and run
        /// their statements.
        /// </summary>
        public IDbHelper DbHelper {
            get { return SqlHelper.Instance; }
        }

        /// <summary>
        /// The first read stores a new SqlArchive in the static field and later reads return that
        /// same object. The other service properties follow this pattern with their own fields.
        /// </summary>
        public IArchive Archive {
            get { if (archive == null) archive = new SqlArchive(); return archive; }
        }

        public IBlog Blog {
            get { if (blog == null) blog = new SqlBlog(); return blog; }
        }

        public ICategory Category {
            get { if (category == null) category = new SqlCategory(); return category; }
        }

        public IComment Comment {
            get { if (comment == null) comment = new SqlComment(); return comment; }
        }

        public IConfig Config {
            get { if (config == null) config = new SqlConfig(); return config; }
        }

        public IFile File {
            get { if (file == null) file = new SqlFile(); return file; }
        }

        public IImage Image {
            get { if (image == null) image = new SqlImage(); return image; }
        }

        public IImageType ImageType {
            get { if (imagetype == null) imagetype = new SqlImageType(); return imagetype; }
        }

        public ILog Log {
            get { if (log == null) log = new SqlLog(); return log; }
        }

        public IState State {
            get { if (state == null) state = new SqlState(); return state; }
        }

        public ITag Tag {
            get { if (tag == null) tag = new SqlTag(); return tag; }
        }

        public ITrack Track {
            get { if (track == null) track = new SqlTrack(); return track; }
        }

        public IUser User {
            get { if (user == null) user = new SqlUser(); return user; }
        }

        public IUserInfo UserInfo {
            get { if (userinfo == null) userinfo = new SqlUserInfo(); return userinfo; }
        }

        public IUserType UserType {
            get { if (usertype == null) usertype = new SqlUserType(); return usertype; }
        }

        public IVisiter Visiter {
            get { if (visiter == null) visiter = new SqlVisiter(); return visiter; }
        }


        /// <summary>
        /// Created as SqlFrindLink and cached in the friendlink field, like the other services.
        /// </summary>
        public IFriendLink FriendLink {
            get {
                if (friendlink == null) friendlink = new SqlFrindLink();
                return friendlink;
            }
        }

    }
}
