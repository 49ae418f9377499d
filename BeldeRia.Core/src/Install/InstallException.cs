/*
 * Exception raised when an install step fails, carrying the failing IInstallOperation in
 * ErrorOperation alongside the message and any inner exception.
 */
using System;

namespace BeldeRia.Core.Install
{
    public class InstallException : Exception
    {
        public IInstallOperation ErrorOperation
        {
            get;
            private set;
        }

        public InstallException(string message,IInstallOperation errorOperation)
            : this(message, errorOperation, null)
        {
        }

        public InstallException(string message, IInstallOperation errorOperation, Exception innerException)
            : base(message, innerException)
        {
            this.ErrorOperation = errorOperation;
        }
    }
}
