using System;
using System.Collections.Generic;
using BeldeRia.Data;
using BeldeRia.Data.ProviderManager;
using BeldeRia.Entity;
using System.Linq;

namespace BeldeRia.Service
{
	#region Image
	/// <summary>
	/// 表示图片
	/// </summary>
	public static class Image
	{
		#region Methods

		#region Count
		/// <summary>
		/// 获取图片的数目
		/// </summary>
		/// <param name="provider">提供器</param>
		/// <returns></returns>
		public static int Count(IDbProvider provider)
		{
			return Factory.Image.Count(provider);
		}

		/// <summary>
		/// 获取指定图片类型所拥有的图片数目
		/// </summary>
		/// <param name="provider">提供器</param>
		/// <param name="typeid">图片类型的ID</param>
		/// <returns></returns>
		public static int Count(IDbProvider provider, int typeid)
		{
			return Factory.Image.CountFromTypeID(provider, typeid);
		}
		#endregion

		#region Get
		/// <summary>
		/// 获取图片的信息
		/// </summary>
		/// <param name="provider">提供器</param>
		/// <param name="id">图片ID</param>
		/// <returns></returns>
		public static lb_image Get(IDbProvider provider, int id)
		{
			lb_image image = Factory.Image.Get(provider, id);
			image.ImageType = ImageType.Get(provider).Single<lb_imagetype>(it => it.id == image.typeid);
			return image;
		}

		/// <summary>
		/// 获取指定图片类型下所有的图片
		/// </summary>
		/// <param name="provider">提供器</param>
		/// <param name="typeid">图片类型ID</param>
		/// <returns>图片列表</returns>
		public static IList<lb_image> GetFromTypeID(IDbProvider provider, int typeid)
		{
			IList<lb_image> image = Factory.Image.GetFromTypeID(provider, typeid);
			foreach (lb_image img in image)
			{
				img.ImageType = ImageType.Get(provider).Single<lb_imagetype>(it => it.id == img.typeid);
			}
			return image;
		} 
		#endregion

		#region Update
		/// <summary>
		/// 更新图片的相关信息
		/// </summary>
		/// <param name="provider">提供器</param>
		/// <param name="image">图片的相关信息</param>
		public static void Update(IDbProvider provider, lb_image image)
		{
			Factory.Image.Update(provider, image);
		}
		#endregion

		#region Insert
		/// <summary>
		/// 插入新的图片的信息
		/// </summary>
		/// <param name="provider">提供器</param>
		/// <param name="image">图片的相关信息</param>
		public static void Insert(IDbProvider provider, lb_image image)
		{
			Factory.Image.Insert(provider, image);
		}
		#endregion

		#region Delete
		/// <summary>
		/// 删除指定图片
		/// </summary>
		/// <param name="provider">提供器</param>
		/// <param name="id">图片ID</param>
		public static void Delete(IDbProvider provider, int id)
		{
			Factory.Image.Delete(provider, id);
		}

		/// <summary>
		/// 删除指定图片类型下的所有图片
		/// </summary>
		/// <param name="provider">提供器</param>
		/// <param name="typeid">图片类型ID</param>
		public static void DeleteFromTypeID(IDbProvider provider, int typeid)
		{
			Factory.Image.DeleteFromTypeID(provider, typeid);
		}
		#endregion
			
		#endregion

	} 
	#endregion
}
