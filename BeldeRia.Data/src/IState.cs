using BeldeRia.Entity;

namespace BeldeRia.Data {

    /// <summary>
    /// 博客状态数据操作接口协议
    /// </summary> 
    public interface IState {

        /// <summary>
        /// 插入博客状态
        /// </summary>
        void Inser(IDbProvider provider, lb_state state);

        /// <summary>
        /// 更新博客状态
        /// </summary>
        void Update(IDbProvider provider, lb_state state);

        /// <summary>
        /// 获取博客状态
        /// </summary>
        lb_state Get(IDbProvider provider);
    }
}
