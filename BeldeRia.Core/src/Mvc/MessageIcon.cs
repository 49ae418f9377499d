/*
 * Gives each icon kind an explicit integer from 0 to 3.
 */
namespace BeldeRia.Core.Mvc
{
    public enum MessageIcon
    {
        Message = 0,
        Warning = 1,
        Error = 2,
        Question = 3
    }
}
