using System.Collections.Generic;
using BeldeRia.Entity;

namespace BeldeRia.Data {

    /// <summary>
    /// 引用通告数据操作接口协议
    /// </summary>
    public interface ITrack {

        /// <summary>
        /// 计算记录数
        /// </summary>
        int Count(IDbProvider provider);

        /// <summary>
        /// 根据文章编号计算记录数
        /// </summary>
        /// <param name="blogID">文章编号</param>
        int CountFromBlogID(IDbProvider provider, int blogID);

        /// <summary>
        /// 插入记录
        /// </summary>
        /// <param name="track">记录实体</param>
        void Insert(IDbProvider provider, lb_track track);

        /// <summary>
        /// 更新记录
        /// </summary>
        /// <param name="track">记录实体</param>
        void Update(IDbProvider provider, lb_track track);

        /// <summary>
        /// 根据编号删除记录
        /// </summary>
        /// <param name="id">编号</param>
        void Delete(IDbProvider provider, int id);

        /// <summary>
        /// 根据文章编号删除记录
        /// </summary>
        /// <param name="id">文章编号</param>
        void DeleteFromBlogID(IDbProvider provider, int id);

        /// <summary>
        /// 根据编号获取记录
        /// </summary>
        /// <param name="id">编号</param>
        lb_track Get(IDbProvider provider, int id);

        /// <summary>
        /// 获取一组记录
        /// </summary>
        /// <param name="pageSize">页面尺寸</param>
        /// <param name="currentPage">当前页</param>
        IList<lb_track> Get(IDbProvider provider, int pageSize, int currentPage);

        /// <summary>
        /// 根据文章编号获取一组记录
        /// </summary>
        /// <param name="blogID">文章编号</param>
        IList<lb_track> GetFromBlogID(IDbProvider provider, int blogID);

        /// <summary>
        /// 根据文章编号获取一组记录
        /// </summary>
        /// <param name="blogID">文章编号</param>
        /// <param name="pageSize">页面尺寸</param>
        /// <param name="currentPage">当前页</param>
        IList<lb_track> GetFromBlogID(IDbProvider provider, int blogID, int pageSize, int currentPage);

    }
}
