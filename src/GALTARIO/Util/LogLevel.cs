namespace GALTARIO.Util
{
    /// <summary>
    /// Log level is a standard set to have hierarchical order to directly compare among different levels. 
    /// </summary>
    public enum LogLevel
    {
        /// <summary>
        /// Higher numbers are more severe, so Off at 7 suppresses everything and a message passes
        /// when its level is at least the threshold.
        /// </summary>
        Off = 7,
        Fatal = 6,
        Error = 5,
        Warn = 4,
        Info = 3,
        Debug = 2,
        Trace = 1
    }
}
