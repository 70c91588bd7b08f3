// Stand-in for I2 Localization's I2.Loc.Localize: the game only imports the namespace (it translates with its own GameObjectTranslator).
namespace I2.Loc
{
	public class Localize : UnityEngine.MonoBehaviour
	{
	}
}
