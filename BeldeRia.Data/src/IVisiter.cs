using System;
using System.Collections.Generic;
using BeldeRia.Entity;

namespace BeldeRia.Data {

    /// <summary>
    /// 站点访问者数据操作接口协议
    /// </summary>
    public interface IVisiter {

        /// <summary>
        /// 计算记录数
        /// </summary>
        int Count(IDbProvider provider);

        /// <summary>
        /// 插入记录
        /// </summary>
        /// <param name="visiter">记录实体</param>
        void Insert(IDbProvider provider, lb_visiter visiter);

        /// <summary>
        /// 根据编号删除记录
        /// </summary>
        /// <param name="id">编号</param>
        void Delete(IDbProvider provider, int id);

        /// <summary>
        /// 根据时间删除记录
        /// </summary>
        /// <param name="startTime">起始时间</param>
        /// <param name="endTime">结束时间</param>
        void Delete(IDbProvider provider, DateTime startTime, DateTime endTime);

        /// <summary>
        /// 根据编号获取记录
        /// </summary>
        /// <param name="id">编号</param>
        lb_visiter Get(IDbProvider provider, int id);

        /// <summary>
        /// 获取一组记录
        /// </summary>
        /// <param name="pageSize">页面尺寸</param>
        /// <param name="currentPage">当前页</param>
        IList<lb_visiter> Get(IDbProvider provider, int pageSize, int currentPage);

    }
}
