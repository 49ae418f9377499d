/*
 * Keeps monthly post counts. All archive rows are held in a static, read-only snapshot that is
 * loaded lazily. The increment and decrement methods change one month's row in the store, then
 * drop the snapshot so the next Get reloads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BeldeRia.Core.Data;
using BeldeRia.Core.Entities;

namespace BeldeRia.Core.Service
{
	public static class Archive
	{
		private static IList<lb_archive> archiveList = null;
		private static object lockObject = new object();
		/// <summary>
		/// 装载存档数据
		/// </summary>
		public static void Load( IDbProvider provider )
		{
			lock( lockObject )
			{
				// The factory's result must be a List<lb_archive>; otherwise the cast gives null
				// and AsReadOnly throws.
				archiveList = ( ProviderManager.Factory.Archive.Get( provider ) as List<lb_archive> ).AsReadOnly();
			}
		}
		/// <summary>
		/// 获取所有的存档数据
		/// </summary>
		/// <returns></returns>
		public static IList<lb_archive> Get( IDbProvider provider )
		{
			lock( lockObject )
			{
				if( archiveList == null )
					Load( provider );
				return archiveList;
			}
		}
		/// <summary>
		/// 根据指定的ID获得存档信息
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public static lb_archive Get( IDbProvider provider , int id )
		{
			return ProviderManager.Factory.Archive.Get( provider , id );
		}

		/// <summary>
		/// 指定月份内的日志存档数量加一
		/// </summary>
		/// <param name="year"></param>
		/// <param name="month"></param>
		public static void InserOneBlog( IDbProvider provider , int year , int month )
		{
			lb_archive archive = null;
			try
			{
				// SingleOrDefault gives null when no row exists for the month, and a new row is
				// then inserted with a count of 1.
				archive = Get( provider ).SingleOrDefault( ar => ar.year == year && ar.month == month );
				if( archive != null )
				{
					// The count is changed on the snapshot's object before the store is updated.
					archive.num += 1;
					ProviderManager.Factory.Archive.Update( provider , archive );
				}
				else
				{
					archive = new lb_archive();
					archive.year = year;
					archive.month = month;
					archive.num = 1;
					ProviderManager.Factory.Archive.Insert( provider , archive );
				}
			}
			finally
			{
				Remove();
			}
		}

		public static void DeleteOneBlog( IDbProvider provider , int year , int month )
		{
			lb_archive archive = null;
			try
			{
				archive = Get( provider ).Single( ar => ar.year == year && ar.month == month );
				// When the count drops to zero the row is deleted rather than kept at zero; for
				// example, a count of 1 becomes 0 and the row is removed.
				archive.num -= 1;
				if( archive.num > 0 )
					ProviderManager.Factory.Archive.Update( provider , archive );
				else
					ProviderManager.Factory.Archive.Delete( provider , archive.id );
			}
			catch
			{
				// Any failure inside the try, including a store error, surfaces as this same
				// exception.
				throw new Exception( "该月无存档日志." );
			}

			Remove();
		}

		/// <summary>
		/// 移除
		/// </summary>
		public static void Remove()
		{
			lock( lockObject )
			{
				archiveList = null;
			}
		}
	}
}
