using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace GALTARIO.Util
{
    public static class LogManager
    {
        /// <summary>
        /// Threshold shared by every logger; Off silences them all.
        /// </summary>
        public static LogLevel Level = LogLevel.Info;

        public static Logger GetLoggerForName(string name)
        {
            return new Logger(name);
        }

        /// <summary>
        /// Named after the class whose static field initializer (or method) calls it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Logger GetCurrentClassLogger()
        {
            Type type = new StackFrame(1, false).GetMethod().DeclaringType;
            return GetLoggerForName(type.IsGenericType ? type.Name : type.FullName);
        }
    }
}
