/*
 * Movement direction stored as the signed integers 1, 0 and -1.
 */
namespace GALTARIO.Common.Controller
{
    public enum MoveDir
    {
        FORWARD = 1,
        STOPPED = 0,
        BACKWARD = -1
    }
}
