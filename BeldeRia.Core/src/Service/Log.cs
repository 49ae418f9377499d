/*
 * Static facade over the provider factory's log store. Each method forwards the caller's provider
 * and arguments unchanged, so paging, ranges and unknown-id behaviour are whatever the factory
 * implements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BeldeRia.Core.Entities;
using BeldeRia.Core.Data;

namespace BeldeRia.Core.Service
{
	public static class Log
	{
		public static int Count( IDbProvider provider )
		{
			return ProviderManager.Factory.Log.Count( provider );
		}

		public static lb_log Get( IDbProvider provider , int id )
		{
			return ProviderManager.Factory.Log.Get( provider , id );
		}

		public static IList<lb_log> Get( IDbProvider provider , int pageSize , int currentPage )
		{
			return ProviderManager.Factory.Log.Get( provider , pageSize , currentPage );
		}

		public static void Write( IDbProvider provider , lb_log log )
		{
			ProviderManager.Factory.Log.Insert( provider , log );
		}

		/// <summary>
		/// 写入一条日志信息, 请求中调用时记下页面与IP
		/// </summary>
		public static void Write( IDbProvider provider , string message )
		{
			lb_log log = new lb_log();
			log.message = message;
			if ( System.Web.HttpContext.Current != null )
			{
				log.page = System.Web.HttpContext.Current.Request.RawUrl;
				log.ip = Utils.Fetch.UserIp;
			}
			Write( provider , log );
		}

		public static void Delete( IDbProvider provider , int id )
		{
			ProviderManager.Factory.Log.Delete( provider , id );
		}

		public static void Delete( IDbProvider provider , DateTime startTime , DateTime endTime )
		{
			ProviderManager.Factory.Log.DeleteFromDateTime( provider , startTime , endTime );
		}

		/// <summary>
		/// This does not remove every log. It passes the moment seven days before now to the
		/// single-date overload, and the factory decides which side of that moment is deleted.
		/// </summary>
		public static void DeleteAll( IDbProvider provider )
		{
			var dt = DateTime.Now.AddDays( -7 );
			ProviderManager.Factory.Log.DeleteFromDateTime( provider , dt );
		}
	}
}
