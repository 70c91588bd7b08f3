// Stand-in for MiniJSON's Json: the game only imports the namespace.
namespace MiniJSON
{
	public static class Json
	{
	}
}
