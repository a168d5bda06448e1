/*
 * Severity levels numbered upward from 1, with Debug lowest and Critical at 5.
 */
namespace GALTARIO.Common.Service
{
    public enum ErrorSeverity 
    {
        ErrorSeverityDebug = 1,
        ErrorSeverityInfo,
        ErrorSeverityWarning,
        ErrorSeverityError,
        ErrorSeverityCritical
    }   
}
