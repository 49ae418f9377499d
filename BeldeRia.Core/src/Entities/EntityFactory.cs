using BeldeRia.Core.Reflection;

namespace BeldeRia.Core.Entities
{
    /// <summary>
    /// 实体工厂
    /// </summary>
    public static class EntityFactory
    {
        /// <summary>
        /// 创建实体
        /// </summary>
        /// <typeparam name="EType">实体类型</typeparam>
        /// <returns>实体</returns>
        public static EType CreateInstance<EType>()
        {
            return (EType)typeof(EType).LambdaCreate();
        }
    }
}
