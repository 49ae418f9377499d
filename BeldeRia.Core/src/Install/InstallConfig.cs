using System.Collections.Generic;
using BeldeRia.Core.Entities;

namespace BeldeRia.Core.Install
{
    /// <summary>
    /// 安装配置实体
    /// </summary>
    [System.Serializable]
    public class InstallConfig
    {
        /// <summary>
        /// 检测需要去掉write权限路径列表
        /// </summary>
        public List<string> CheckPathList { get; set; }

        /// <summary>
        /// 数据访问提供商接口对象名称
        /// </summary>
        public string ProviderName { get; set; }

        /// <summary>
        /// 数据库链接
        /// </summary>
        public string ConnectionString { get; set; }

        /// <summary>
        /// 默认添加的sql语句
        /// </summary>
        public string DefaultQueryText { get; set; }

        /// <summary>
        /// 默认用户
        /// </summary>
        public lb_user DefaultUser { get; set; }

        /// <summary>
        /// 默认分类
        /// </summary>
        public List<lb_category> DefaultCategories { get; set; }

        /// <summary>
        /// URL伪静态后缀名
        /// </summary>
        public string ExtendName { get; set; }

        /// <summary>
        /// 是否开启短路由
        /// </summary>
        public bool EnableShortRouting { get; set; }

        /// <summary>
        /// 加密密钥
        /// </summary>
        public string PasswordKey { get; set; }

        /// <summary>
        /// 后台加密密钥
        /// </summary>
        public string AdminPasswordKey { get; set; }

        /// <summary>
        /// 前缀密钥
        /// </summary>
        public string PrefixKey { get; set; }

        /// <summary>
        /// 是否重置模板
        /// </summary>
        public bool IsResetSkin { get; set; }

        /// <summary>
        /// 构建函数
        /// </summary>
        public InstallConfig()
        {
            this.CheckPathList = new List<string>();
            this.DefaultCategories = new List<lb_category>();
        }
    }
}
