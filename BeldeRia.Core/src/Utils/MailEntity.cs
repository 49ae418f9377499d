/*
 * Holds a mail's title and content as two plain settable strings.
 */
namespace BeldeRia.Core.Utils
{
    public sealed class MailEntity
    {
        public string Title
        {
            get;
            set;
        }

        public string Content
        {
            get;
            set;
        }
    }
}
