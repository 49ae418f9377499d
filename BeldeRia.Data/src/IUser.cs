using System.Collections.Generic;
using BeldeRia.Entity;

namespace BeldeRia.Data {

    /// <summary>
    /// 用户数据操作接口协议
    /// </summary>
    public interface IUser {

        /// <summary>
        /// 计算记录数
        /// </summary>
        int Count(IDbProvider provider);
        int CountForSearch(IDbProvider provider, string searchName);
        int CountForTypeID(IDbProvider provider, int typeid);

        /// <summary>
        /// 插入记录
        /// </summary>
        /// <param name="user">记录实体</param>
        int Insert(IDbProvider provider, lb_user user);

        /// <summary>
        /// 更新记录
        /// </summary>
        /// <param name="user">记录实体</param>
        void Update(IDbProvider provider, lb_user user);

        /// <summary>
        /// 根据编号删除记录
        /// </summary>
        /// <param name="id">编号</param>
        void Delete(IDbProvider provider, int id);

        /// <summary>
        /// 根据账号删除记录
        /// </summary>
        /// <param name="name">账号</param>
        void Delete(IDbProvider provider, string name);

        /// <summary>
        /// 根据编号获取记录
        /// </summary>
        /// <param name="id">编号</param>
        lb_user Get(IDbProvider provider, int id);

        /// <summary>
        /// 根据账号获取记录
        /// </summary>
        /// <param name="name">账号</param>
        lb_user Get(IDbProvider provider, string name);

        /// <summary>
        /// 获取所有记录
        /// </summary>
        /// <param name="pageSize">页面尺寸</param>
        /// <param name="currentPage">当前页</param>
        IList<lb_user> Get(IDbProvider provider, int pageSize, int currentPage);

        /// <summary>
        /// 根据类型获取记录组
        /// </summary>
        /// <param name="typeid">类型编号</param>
        IList<lb_user> GetFromTypeID(IDbProvider provider, int typeid);

        /// <summary>
        /// 根据类型获取记录组
        /// </summary>
        /// <param name="typeid">类型编号</param>
        /// <param name="pageSize">页面尺寸</param>
        /// <param name="currentPage">当前页</param>
        IList<lb_user> Get(IDbProvider provider, int typeid, int pageSize, int currentPage);

        /// <summary>
        /// 根据搜索账号查询记录
        /// </summary>
        /// <param name="searchName">搜索账号</param>
        IList<lb_user> Search(IDbProvider provider, string searchName, int pageSize, int currentPage);

        /// <summary>
        /// 获取所有记录
        /// </summary>
        IList<lb_user> GetAll(IDbProvider provider, int pageSize, int currentPage);
        /// <summary>
        /// 根据搜索账号查询所有记录
        /// </summary>
        IList<lb_user> SearchAll(IDbProvider provider, string searchName, int pageSize, int currentPage);

        /// <summary>
        /// 获取邮件地址
        /// </summary>
        IList<string> GetMail(IDbProvider provider, int[] idArray);
    }
}
