// The scene table: what the unwritten Unity scenes hold. Scene name -> the behaviours on its root
// objects, with what the inspector would hold where a job needs it. The tests use this table too.
using UnityEngine;

public static class SceneTable
{
	public static void Register()
	{
		Engine.scenes["LoadingScene"] = () => {
		};
	}
}
