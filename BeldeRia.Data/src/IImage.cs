using System.Collections.Generic;
using BeldeRia.Entity;

namespace BeldeRia.Data {

    /// <summary>
    /// 图片数据操作接口协议
    /// </summary>
    public interface IImage {

        /// <summary>
        /// 计算总数
        /// </summary>
        int Count(IDbProvider provider);

        /// <summary>
        /// 根据类型计算总数
        /// </summary>
        int CountFromTypeID(IDbProvider provider, int typeid);

        /// <summary>
        /// 插入记录
        /// </summary>
        /// <param name="image">图片实体</param>
        void Insert(IDbProvider provider, lb_image image);

        /// <summary>
        /// 更新记录
        /// </summary>
        /// <param name="image">图片实体</param>
        void Update(IDbProvider provider, lb_image image);

        /// <summary>
        /// 根据编号删除记录
        /// </summary>
        /// <param name="id">编号</param>
        void Delete(IDbProvider provider, int id);

        /// <summary>
        /// 根据类型删除记录
        /// </summary>
        /// <param name="typeid">类型编号</param>
        void DeleteFromTypeID(IDbProvider provider, int typeid);

        /// <summary>
        /// 根据编号获取记录
        /// </summary>
        /// <param name="id">编号</param>
        lb_image Get(IDbProvider provider, int id);

        /// <summary>
        /// 据类型获取记录组
        /// </summary>
        /// <param name="typeid">类型编号</param>
        IList<lb_image> GetFromTypeID(IDbProvider provider, int typeid);
    }
}
