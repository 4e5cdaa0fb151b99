using System;

namespace DorraNor.Models
{
    /// <summary>
    /// Wraps a caught exception for crash reports so that the report carries the original stack
    /// trace together with the place where it was caught and reported. Message and type name of
    /// the original are kept in the message; the original stays as InnerException.
    /// </summary>
    public class StackTracedException : Exception
    {
        private readonly string _reportedAt;

        public StackTracedException(Exception innerException)
            : base(innerException == null ? "Unknown error" : $"{innerException.GetType().FullName}: {innerException.Message}", innerException)
        {
            // Skips this constructor's own frame, so the trace starts at the reporting code.
            _reportedAt = new System.Diagnostics.StackTrace(1, true).ToString();
        }

        /// <summary>
        /// The original exception's trace, followed by the trace of the place that reported it.
        /// </summary>
        public override string StackTrace
        {
            get
            {
                var original = InnerException?.StackTrace;
                if (string.IsNullOrEmpty(original))
                {
                    return _reportedAt;
                }

                return original + Environment.NewLine + "--- reported at ---" + Environment.NewLine + _reportedAt;
            }
        }
    }
}
