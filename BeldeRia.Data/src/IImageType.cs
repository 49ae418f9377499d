using System.Collections.Generic;
using BeldeRia.Entity;

namespace BeldeRia.Data {

    /// <summary>
    /// 图片类型数据操作接口协议
    /// </summary>
    public interface IImageType {

        /// <summary>
        /// 计算总数量
        /// </summary>
        int Count(IDbProvider provider);

        /// <summary>
        /// 插入记录
        /// </summary>
        /// <param name="type">记录实体</param>
        void Insert(IDbProvider provider, lb_imagetype type);

        /// <summary>
        /// 更新记录
        /// </summary>
        /// <param name="type">记录实体</param>
        void Update(IDbProvider provider, lb_imagetype type);

        /// <summary>
        /// 根据编号删除记录
        /// </summary>
        /// <param name="id">编号</param>
        void Delete(IDbProvider provider, int id);

        /// <summary>
        /// 根据编号获取记录
        /// </summary>
        /// <param name="id">编号</param>
        lb_imagetype Get(IDbProvider provider, int id);

        /// <summary>
        /// 获取一组记录
        /// </summary>
        IList<lb_imagetype> Get(IDbProvider provider);
    }
}
