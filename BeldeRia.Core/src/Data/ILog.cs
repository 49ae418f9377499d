/*
 * Declares log storage on the caller's IDbProvider, with paged listing and deletion of single
 * entries or of time ranges.
 */
using System;
using System.Collections.Generic;
using BeldeRia.Core.Entities;

namespace BeldeRia.Core.Data
{
    public interface ILog
    {
        int Count(IDbProvider provider);

        void Insert(IDbProvider provider, lb_log log);

        void Update(IDbProvider provider, lb_log log);

        void Delete(IDbProvider provider, int id);
        void DeleteFromDateTime(IDbProvider provider, DateTime startTime, DateTime endTime);
        /// <summary>
        /// This overload takes only an end time and no start bound.
        /// </summary>
        void DeleteFromDateTime(IDbProvider provider, DateTime endTime);

        lb_log Get(IDbProvider provider, int id);

        IList<lb_log> Get(IDbProvider provider, int pageSize, int currentPage);
    }
}
