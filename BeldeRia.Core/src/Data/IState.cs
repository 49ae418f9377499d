/*
 * Declares one site state record, stored, updated and read with no id argument.
 */
using BeldeRia.Core.Entities;

namespace BeldeRia.Core.Data
{
    public interface IState
    {
        void Inser(IDbProvider provider, lb_state state);

        void Update(IDbProvider provider, lb_state state);

        lb_state Get(IDbProvider provider);
    }
}
