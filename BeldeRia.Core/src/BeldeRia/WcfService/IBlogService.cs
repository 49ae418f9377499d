using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using BeldeRia.Core.Entities;

namespace BeldeRia.WcfService
{
    [ServiceContract]
    public interface IBlogService
    {
        #region 获取博文
        /// <summary>
        /// 根据指定分类返回文章数量
        /// </summary>
        /// <param name="categoryId">类别编号</param>
        /// <param name="state">文章状态</param>
        /// <returns>文章数量</returns>
        [OperationContract]
        int CountBlog(int? categoryId, BlogState? state);

        [OperationContract]
        int CountBlogByDateTime(DateTime? startTime, DateTime? endTime, BlogState state);

        [OperationContract]
        int CountBlogByTag(string tag, BlogState state);

        [OperationContract]
        int CountBlogByTitle(string s, BlogState state);

        /// <summary>
        /// 根据指定分类和页码返回文章列表
        /// </summary>
        /// <param name="categoryId">类别编号</param>
        /// <param name="page">页码</param>
        /// <param name="state">文章状态</param>
        /// <returns>文章列表数组</returns>
        [OperationContract]
        List<lb_blog> GetBlogList(int? categoryId, int page, BlogState state);

        [OperationContract]
        List<lb_blog> GetBlogListByDateTime(DateTime? startTime, DateTime? endTime, int page, BlogState state);

        /// <summary>
        /// 根据搜索词和页码返回相关博文列表
        /// </summary>
        /// <param name="s">搜索词</param>
        /// <param name="page">页码</param>
        /// <returns>符合结果的博文列表</returns>
        [OperationContract]
        List<lb_blog> SearchBlogListByTitle(string s, int page, BlogState state);

        [OperationContract]
        List<lb_blog> SearchBlogListByTag(string tag, int page, BlogState state);

        /// <summary>
        /// 返回指定ID的博文
        /// </summary>
        /// <param name="id">博文编号</param>
        /// <returns>博文</returns>
        [OperationContract]
        lb_blog GetBlog(int id);

        /// <summary>
        /// 获取博文(第一个是上页,第二个是下页)
        /// </summary>
        /// <param name="id">博文ID</param>
        /// <returns>博文级数对</returns>
        [OperationContract]
        Pair<lb_blog, lb_blog> GetAboutBlog(int id);

        /// <summary>
        /// 返回指定年月有文章的日期
        /// </summary>
        /// <param name="year">年</param>
        /// <param name="month">月</param>
        /// <returns>对应的天数</returns>
        [OperationContract]
        int[] GetBlogWriteDays(int year, int month);

        /// <summary>
        /// 根据页数返回博文列表
        /// </summary>
        /// <param name="num">列表数量</param>
        /// <returns>博文列表</returns>
        [OperationContract]
        List<lb_blog> GetTopBlogList(int num);
        #endregion
        #region 评论

        [OperationContract]
        List<lb_comment> GetTopCommentList(int num);

        #endregion

        #region 归档
        /// <summary>
        /// 返回归档列表
        /// 对前台而言,只需显示有效状态的归档记录
        /// </summary>
        /// <returns>归档列表</returns>
        [OperationContract]
        List<lb_archive> GetArchive();
        #endregion

        #region 用户操作
        /// <summary>
        /// 用户登录
        /// </summary>
        /// <param name="username">用户名</param>
        /// <param name="password">密码</param>
        /// <returns>登录令牌</returns>
        [OperationContract]
        string Login(string username, string password);

        /// <summary>
        /// 获得当前登录用户
        /// </summary>
        /// <param name="token">登录令牌</param>
        /// <returns>当前登录用户</returns>
        [OperationContract]
        lb_user GetCurrentUser(string token);
        #endregion
        #region 添加信息方法
        /// <summary>
        /// 增加博文
        /// </summary>
        /// <param name="blog">博文</param>
        [OperationContract]
        void AddBlog(string token, lb_blog blog);

        /// <summary>
        /// 增加评论
        /// </summary>
        /// <param name="comment">评论</param>
        [OperationContract]
        void AddComment(string token, lb_comment comment);

        /// <summary>
        /// 更新用户
        /// </summary>
        /// <param name="token">登录令牌</param>
        /// <param name="user">更新内容</param>
        [OperationContract]
        void UpdateUser(string token, lb_user user);

        /// <summary>
        /// 更新用户资料
        /// </summary>
        /// <param name="token"></param>
        /// <param name="info"></param>
        [OperationContract]
        void UpdateUserInfo(string token, lb_userinfo info);

        [OperationContract]
        void DeleteBlog(string token, int id);

        [OperationContract]
        void DeleteComment(string token, int id);

        #endregion
        #region 网站配置
        /// <summary>
        /// 返回网站配置
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        lb_config GetConfig();

        /// <summary>
        /// 返回网站状态
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        lb_state GetState();

        /// <summary>
        /// 返回网站类别
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        List<lb_category> GetCategories();

        /// <summary>
        /// 返回首页连接
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        List<lb_friendlink> GetIndexLinkList();

        /// <summary>
        /// 返回网页连接
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        List<lb_friendlink> GetLinkList();
        #endregion

    }
}

namespace BeldeRia.Core.WcfService
{
    /// <summary>
    /// 服务消息枚举
    /// </summary>
    [DataContract]
    public enum ServiceMessageType
    {
        /// <summary>
        /// 消息类型
        /// </summary>
        [EnumMember] Infomation = 0,
        /// <summary>
        /// 警告类型
        /// </summary>
        [EnumMember] Warning = 1,
        /// <summary>
        /// 错误类型
        /// </summary>
        [EnumMember] Error = 2,
        /// <summary>
        /// 致命错误
        /// </summary>
        [EnumMember] Abort = 3
    }
}
