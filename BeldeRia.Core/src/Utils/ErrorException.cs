/*
 * An exception carrying a title and a url alongside its message. The shorter constructors chain to
 * the full one, defaulting title and url to empty strings rather than null.
 */
using System;

namespace BeldeRia.Core.Utils
{
    public class ErrorException : Exception
    {
        public string Title { get; private set; }

        public string Url { get; private set; }

        public ErrorException(string title, string message, string url)
            : base(message)
        {
            this.Title = title;
            this.Url = url;
        }

        public ErrorException(string message)
            : this(string.Empty, message, string.Empty)
        { }

        public ErrorException(string title, string message)
            : this(title, message, string.Empty)
        { }
    }
}
