/*
 * Creates one shared data factory on first use from the type named by Utils.WebConfig.ProviderName
 * and hands it out through Factory.
 */
using System;
using System.Reflection;

namespace BeldeRia.Core.Data {
    #region 数据管理工厂

    public static class ProviderManager {

        private static IFactory factory = null;
        private static object lockObject = new object();

        private static void LoadFactory() {
            object loadfactory = Activator.CreateInstance(
                Type.GetType(Utils.WebConfig.ProviderName));
            if (loadfactory == null)
                throw new ReflectionTypeLoadException
                    (new Type[] { typeof(IFactory) }, null, "Load data factory error.");
            // A type that is not an IFactory leaves factory null, so the next read of Factory
            // tries loading again.
            factory = loadfactory as IFactory;
        }

        public static IFactory Factory {
            get {
                if (factory == null) {
                    lock (lockObject) {
                        // Rechecked under the lock so that threads which waited do not load a
                        // second factory.
                        if (factory == null)
                            LoadFactory();
                    }
                }
                return factory;
            }
        }


    }

    #endregion
}
