/*
 * Keeps one read-only list of image-album types for the whole process, loaded through the provider
 * factory. The list is reloaded after every insert, update or delete made through this class.
 * Callers that want the whole list get the cached copy, which is loaded on first use or after
 * Remove. Lookups of a single type go straight to the database.
 */
using System.Collections.Generic;

using BeldeRia.Entity;
using BeldeRia.Utility;
using BeldeRia.Data;


namespace BeldeRia.Service
{
    /// <summary>
    /// 提供全局可访问的线程安全的图册类型资源(使用了缓存对象)
    /// </summary>
    static public class ImageType
    {
        #region 属性

        /// <summary>
        /// 属性缓存引用,可以指向新的对象实例,但任何改变必须与文件缓存同步(这个缓存我们不对外公开而且不使用它来进行修改)
        /// </summary>
        static private System.Collections.Generic.IList<lb_imagetype> imageTypeList = null;

        /// <summary>
        /// 线程对象(注意线程对象的负载降到最低程度)
        /// </summary>
        static private object lockObject = new object();
        #endregion

        #region 方法
        /// <summary>
        /// 加载缓存集
        /// </summary>
        static public void Load(IDbProvider provider)
        {
            lock (lockObject)
            {
                // The factory result must be a List<lb_imagetype>; the as-cast gives null for any
                // other type, and AsReadOnly then throws. The read-only wrapper stops callers from
                // changing the shared list.
                imageTypeList = (ProviderManager.Factory.ImageType.Get(provider)as List<lb_imagetype>).AsReadOnly();
            }
        }
        /// <summary>
        /// 获取缓存
        /// </summary>
        /// <returns>缓存集引用</returns>
        static public IList<lb_imagetype> Get(IDbProvider provider)
        {
            // The null check is outside the lock, so concurrent first calls may each load; each
            // load just replaces the reference.
            if (imageTypeList == null) Load(provider);
            return imageTypeList;
        }

        /// <summary>
        /// 获取一个指定ID的图册类型
        /// </summary>
        /// <param name="id">图册类型的ID</param>
        /// <returns>指定ID的图册类型</returns>
        static public lb_imagetype Get(IDbProvider provider, int id)
        {
            // Any exception from the lookup becomes null, so callers cannot tell a failure apart
            // from a missing type.
            try
            {
                return ProviderManager.Factory.ImageType.Get(provider, id);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 更新一个图册类型
        /// </summary>
        /// <param name="imagetype">一个包含着所有信息的图册类型对象</param>
        static public void Update(IDbProvider provider, lb_imagetype imagetype)
        {
            ProviderManager.Factory.ImageType.Update(provider, imagetype);
            Load(provider);//每次修改完毕都立即同步缓存
        }
        /// <summary>
        /// 删除一个图册类型(同时会删除该类型下所有图册)
        /// </summary>
        /// <param name="id">将要删除的图册类型ID</param>
        static public void Delete(IDbProvider provider, int id)
        {
            // The type and its images are deleted in one transaction; the cache is reloaded before
            // the commit, and if any step throws, the transaction is rolled back and the exception
            // is rethrown.
            provider.BeginTransaction();
            try
            {
                ProviderManager.Factory.ImageType.Delete(provider, id);
                ProviderManager.Factory.Image.DeleteFromTypeID(provider, id);
                Load(provider);//每次修改完毕都立即同步缓存
                provider.Commit();
            }
            catch
            {
                provider.Rollback();
                throw;
            }
        }
        /// <summary>
        /// 添加一个图册类型
        /// </summary>
        /// <param name="imagetype">一个包含着所有信息的图册类型对象</param>
        static public void Insert(IDbProvider provider, lb_imagetype imagetype)
        {
            ProviderManager.Factory.ImageType.Insert(provider, imagetype);
            Load(provider);//每次修改完毕都立即同步缓存
        }
        /// <summary>
        /// 清除缓存(下次获取时重新加载)
        /// </summary>
        static public void Remove()
        {
            // Only drops the reference; the next Get loads the list again from the database.
            imageTypeList = null;
        }
        #endregion
    }
}
