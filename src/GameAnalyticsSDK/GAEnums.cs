/*
 * Enumerations used to label analytics events: user gender, resource flow direction, error
 * severity and progression status. Every value is numbered explicitly from 1, so zero matches none
 * of them.
 */
namespace GameAnalyticsSDK
{
    /*
     * The gender of a user.
     */
    public enum GAGender
    {
        Male = 1,
        Female = 2,
    }

    /** 
     * The flow type of a resource - are you spending or receiveing resources.
     */
    public enum GAResourceFlowType
    {
        /// <summary>
        /// Source marks resources being gained and Sink marks resources being spent.
        /// </summary>
        Source = 1,
        Sink = 2
    }

    /*
     * The severity of an error to be sent with an error event.
     */
    public enum GAErrorSeverity
    {
        Debug = 1,
        Info = 2,
        Warning = 3,
        Error = 4,
        Critical = 5,
    }

    /*
     * The status of a progression event.
     */
    public enum GAProgressionStatus
    {
        Start = 1,
        Complete = 2,
        Fail = 3
    }
}
