using System.Collections.Generic;
using BeldeRia.Entity;

namespace BeldeRia.Data {

    /// <summary>
    /// 文档数据操作接口协议
    /// </summary>
    public interface IFile {

        /// <summary>
        /// 计算数量
        /// </summary>
        int Count(IDbProvider provider);

        /// <summary>
        /// 插入数据
        /// </summary>
        /// <param name="file">文档实体</param>
        void Insert(IDbProvider provider, lb_file file);

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="file">文档实体</param>
        void Update(IDbProvider provider, lb_file file);

        /// <summary>
        /// 根据编号删除数据
        /// </summary>
        /// <param name="id">编号</param>
        void Delete(IDbProvider provider, int id);

        /// <summary>
        /// 根据编号获取数据
        /// </summary>
        /// <param name="id">编号</param>
        lb_file Get(IDbProvider provider, int id);

        /// <summary>
        /// 获取一组数据
        /// </summary>
        /// <param name="pageSize">页面尺寸</param>
        /// <param name="currentPage">当前页</param>
        IList<lb_file> Get(IDbProvider provider, int pageSize, int currentPage);

    }
}
