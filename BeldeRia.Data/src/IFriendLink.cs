using System.Collections.Generic;

namespace BeldeRia.Data {
    using BeldeRia.Entity;

    /// <summary>
    /// 友情链接数据操作接口协议
    /// </summary>
    public interface IFriendLink {

        /// <summary>
        /// 计算记录数量
        /// </summary>
        int Count(IDbProvider provider);

        /// <summary>
        /// 插入记录
        /// </summary>
        /// <param name="link">记录实体</param>
        void Insert(IDbProvider provider, lb_friendlink link);

        /// <summary>
        /// 更新记录
        /// </summary>
        /// <param name="link">记录实体</param>
        void Update(IDbProvider provider, lb_friendlink link);

        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="id">编号</param>
        void Delete(IDbProvider provider, int id);

        /// <summary>
        /// 获取记录
        /// </summary>
        /// <param name="id">编号</param>
        lb_friendlink Get(IDbProvider provider, int id);

        /// <summary>
        /// 获取记录组
        /// </summary>
        IList<lb_friendlink> Get(IDbProvider provider);

        /// <summary>
        /// 获取指定状态的记录组
        /// </summary>
        IList<lb_friendlink> Get(IDbProvider provider, FriendLinkState selectState);
    }
}
