/*
 * Creates the IFactory whose type name comes from WebConfig.ProviderName and returns it through
 * Factory. The first read loads it under a lock, and later reads return the cached field.
 */
using System;
using System.Reflection;
using BeldeRia.Utility;

namespace BeldeRia.Data {

	/// <summary>
	/// 数据库驱动管理类
	/// 在此创建工厂类的实例。
	/// </summary>
	public static class ProviderManager {
		
		/// <summary>
		/// 创建工厂类
		/// </summary>
		private static void LoadFactory() {
            //加载程序集与实现类类型,并返回类的实例
            var instance = Activator.CreateInstance(Type.GetType(WebConfig.ProviderName));
            //类的实例空时,抛出类型空异常
            if (instance == null) {
                throw new ReflectionTypeLoadException( new[] { typeof(IFactory) }, null, "Load data factory error.");
            }
            //转换类的实例为工厂类
            factory = instance as IFactory;
		}

        //当前类
        private static IFactory factory = null;

        //同步锁
        private static object lockObject = new object();

        //构建器
        static ProviderManager() { }

        /// <summary>
        /// 工厂类
        /// </summary>
        public static IFactory Factory {
            get {
                if (factory == null) {
                    lock (lockObject) {
                        // This second check stops a thread that waited on the lock from loading
                        // another factory after the first thread has already set the field.
                        if (factory == null) {
                            LoadFactory();
                        }
                    }
                }
                return factory;
            }
        }
    }
}
