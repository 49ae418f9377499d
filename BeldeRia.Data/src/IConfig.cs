using BeldeRia.Entity;

namespace BeldeRia.Data {

    /// <summary>
    /// 博客配置数据操作接口协议
    /// </summary>
    public interface IConfig {

        /// <summary>
        /// 插入博客配置
        /// </summary>
        /// <param name="config">博客配置实体</param>
        void Insert(IDbProvider provider, lb_config config);

        /// <summary>
        /// 更新博客配置
        /// </summary>
        /// <param name="config">博客配置实体</param>
        void Update(IDbProvider provider, lb_config config);

        /// <summary>
        /// 获取博客配置
        /// </summary>
        lb_config Get(IDbProvider provider);
    }
}
