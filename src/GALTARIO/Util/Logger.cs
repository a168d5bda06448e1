namespace GALTARIO.Util
{
    /// <summary>
    /// Named logger: Log is Info, then Warn and Error; a message passes when its level is at least
    /// LogManager.Level, and goes out through UnityEngine.Debug.
    /// </summary>
    public class Logger
    {
        public readonly string Name;

        public Logger(string name)
        {
            Name = name;
        }

        public bool LogEnabled { get { return IsEnabled(LogLevel.Info); } }
        public bool WarnEnabled { get { return IsEnabled(LogLevel.Warn); } }

        public bool IsEnabled(LogLevel level)
        {
            return level >= LogManager.Level;
        }

        public void Log(string fmt, params object[] args)
        {
            if (LogEnabled) UnityEngine.Debug.Log(Format(fmt, args));
        }

        public void LogWarning(string fmt, params object[] args)
        {
            if (WarnEnabled) UnityEngine.Debug.LogWarning(Format(fmt, args));
        }

        public void LogError(string fmt, params object[] args)
        {
            if (IsEnabled(LogLevel.Error)) UnityEngine.Debug.LogError(Format(fmt, args));
        }

        private string Format(string fmt, object[] args)
        {
            // Without arguments the text is taken as it is, so braces in it need no escaping.
            return Name + ": " + (args == null || args.Length == 0 ? fmt : string.Format(fmt, args));
        }
    }
}
