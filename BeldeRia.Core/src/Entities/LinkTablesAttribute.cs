/*
 * A subclass of LinkTableAttribute that BaseEntityHelper also collects into a separate list.
 */
namespace BeldeRia.Core.Entities
{
    public sealed class LinkTablesAttribute : LinkTableAttribute
    {
        public LinkTablesAttribute(string name)
            : base(name)
        {
        }
    }
}
