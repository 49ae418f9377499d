/*
 * Declares a single site configuration record, inserted, updated or read with no id.
 */
using BeldeRia.Core.Entities;

namespace BeldeRia.Core.Data
{
    public interface IConfig
    {
        void Insert(IDbProvider provider, lb_config config);

        void Update(IDbProvider provider, lb_config config);

        lb_config Get(IDbProvider provider);
    }
}
