using System;
using System.Diagnostics;

namespace NetUtility
{
    /// <summary>
    /// Writes messages through System.Diagnostics.Trace, each tagged with the name of the type
    /// that owns the logger.
    /// </summary>
    public class Logger
    {
        private readonly string typeName;

        public Logger(Type type)
        {
            typeName = type.Name;
        }

        public void Error(string message)
        {
            Trace.TraceError("{0}: {1}", typeName, message);
        }
    }
}
