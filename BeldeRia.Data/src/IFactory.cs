namespace BeldeRia.Data {
    /// <summary>
    /// 工厂需要实现创建DbProvider和各子数据操作类
    /// </summary>
    public interface IFactory {

        /// <summary>
        /// 获取帮助数据库
        /// </summary>
        IDbHelper DbHelper { get; }

        /// <summary>
        /// 获取文章记录数据库操作对象
        /// </summary>
        IArchive Archive { get; }

        /// <summary>
        /// 获取博客页面数据库操作对象
        /// </summary>
        IBlog Blog { get; }

        /// <summary>
        /// 获取文章分类数据库操作对象
        /// </summary>
        ICategory Category { get; }

        /// <summary>
        /// 获取留言回应数据库操作对象
        /// </summary>
        IComment Comment { get; }

        /// <summary>
        /// 获取博客配置数据库操作对象
        /// </summary>
        IConfig Config { get; }

        /// <summary>
        /// 获取文档数据库操作对象
        /// </summary>
        IFile File { get; }

        /// <summary>
        /// 获取图片数据库操作对象
        /// </summary>
        IImage Image { get; }

        /// <summary>
        /// 获取图片类型数据库操作对象
        /// </summary>
        IImageType ImageType { get; }

        /// <summary>
        /// 获取日志记录数据库操作对象
        /// </summary>
        ILog Log { get; }

        /// <summary>
        /// 获取博客状态数据库操作对象
        /// </summary>
        IState State { get; }

        /// <summary>
        /// 获取标签数据库操作对象
        /// </summary>
        ITag Tag { get; }

        /// <summary>
        /// 获取引用通告数据库操作对象
        /// </summary>
        ITrack Track { get; }

        /// <summary>
        /// 获取用户数据库操作对象
        /// </summary>
        IUser User { get; }

        /// <summary>
        /// 获取用户信息数据库操作对象
        /// </summary>
        IUserInfo UserInfo { get; }

        /// <summary>
        /// 获取用户类型数据库操作对象
        /// </summary>
        IUserType UserType { get; }

        /// <summary>
        /// 获取访问数据库操作对象
        /// </summary>
        IVisiter Visiter { get; }

        /// <summary>
        /// 获取友情链接数据操作对象
        /// </summary>
        IFriendLink FriendLink { get; }

        /// <summary>
        /// 创建数据库操作对象
        /// </summary>
        IDbProvider CreateDbProvider();
    }
}
