/// <summary>
/// Three directions: UP, LEFT and RIGHT, with no DOWN.
/// </summary>
public enum PlayerDirection
{
    UP,
    LEFT,
    RIGHT
}
