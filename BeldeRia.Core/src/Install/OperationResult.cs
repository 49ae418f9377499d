/*
 * Carries the outcome of one install operation, a success flag plus its error messages.
 * ToErrorString joins the messages with HTML line breaks for display, so two messages "a" and "b"
 * become "a<br />b".
 */
using System.Collections.Generic;
using System.Linq;

namespace BeldeRia.Core.Install
{
    public sealed class OperationResult
    {
        public bool Result { get; private set; }
        public string[] Errors { get; private set; }

        public OperationResult(bool result, string[] errors)
        {
            Result = result;
            Errors = errors;
        }

        public OperationResult(bool result, IList<string> errors):this(result,errors.ToArray()){ }
    }
    public static class OperationResultExtension
    {
        public static string ToErrorString(this string[] errors)
        {
            return string.Join("<br />", errors);
        }
    }
}
