/// <summary>
/// Subclass of PlayerController that adds no members of its own.
/// </summary>
public class PC:PlayerController
{
}
