// Stand-in for InControl: the namespace the actor files import; they use nothing from it.
namespace InControl
{
    public static class InputManager
    {
    }
}
