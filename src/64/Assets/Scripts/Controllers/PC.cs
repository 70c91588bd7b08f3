public class PC:PlayerController
{
}
