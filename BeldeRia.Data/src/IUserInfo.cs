using BeldeRia.Entity;

namespace BeldeRia.Data {

    /// <summary>
    /// 用户信息数据操作接口协议
    /// </summary>
    public interface IUserInfo {

        /// <summary>
        /// 插入记录
        /// </summary>
        /// <param name="info">记录实体</param>
        void Insert(IDbProvider provider, lb_userinfo info);

        /// <summary>
        /// 更新记录
        /// </summary>
        /// <param name="info">记录实体</param>
        void Update(IDbProvider provider, lb_userinfo info);

        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="id">编号</param>
        void Delete(IDbProvider provider, int id);

        /// <summary>
        /// 根据用户编号删除用户信息
        /// </summary>
        /// <param name="userid">用户编号</param>
        void DeleteFromUserID(IDbProvider provider, int userid);

        /// <summary>
        /// 根据编号获取记录
        /// </summary>
        /// <param name="id">编号</param>
        lb_userinfo Get(IDbProvider provider, int id);

        /// <summary>
        /// 根据用户编号获取记录
        /// </summary>
        /// <param name="userid">用户编号</param>
        lb_userinfo GetFromUserID(IDbProvider provider, int userid);
    }
}
