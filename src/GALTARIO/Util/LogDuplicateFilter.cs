namespace GALTARIO.Util
{
    /// <summary>
    /// Hands a text to its logger only when it differs from the text handed over last.
    /// </summary>
    public class LogDuplicateFilter
    {
        private readonly Logger logger;
        private string lastText;

        public LogDuplicateFilter(Logger logger)
        {
            this.logger = logger;
        }

        public void Log(string text)
        {
            if (text == lastText) return;
            lastText = text;
            logger.Log(text);
        }
    }
}
