// Stand-in for the MobileNative.Toast plugin: the game only imports the namespace and shows no toast.
namespace MobileNative.Toast
{
	public static class Toast
	{
	}
}
