// Stand-in for Unity's UnityEngine.Networking namespace: the game only imports it (its requests use WWW).
namespace UnityEngine.Networking
{
	public class UnityWebRequest { }
}
