/*
 * Declares visitor record storage on the caller's IDbProvider. Records can be inserted and deleted
 * but not updated, and records can be removed by time range.
 */
using System;
using System.Collections.Generic;
using BeldeRia.Core.Entities;

namespace BeldeRia.Core.Data
{
    public interface IVisiter
    {
        int Count(IDbProvider provider);

        void Insert(IDbProvider provider, lb_visiter visiter);

        void Delete(IDbProvider provider, int id);
        void Delete(IDbProvider provider, DateTime startTime, DateTime endTime);

        lb_visiter Get(IDbProvider provider, int id);

        IList<lb_visiter> Get(IDbProvider provider, int pageSize, int currentPage);
    }
}
