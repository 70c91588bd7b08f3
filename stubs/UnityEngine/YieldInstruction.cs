// Stand-in for Unity's yield instructions: what a coroutine waits on (Engine.Step decides when it resumes).
namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal bool done;
		internal MonoBehaviour owner;
		internal System.Collections.Generic.Stack<System.Collections.IEnumerator> stack = new System.Collections.Generic.Stack<System.Collections.IEnumerator>();
		internal object wait;
		internal float resumeAt;
		internal int frame;
	}

	// progress rises over a few frames and stops at 0.9 until allowSceneActivation is true.
	public class AsyncOperation : YieldInstruction
	{
		public bool allowSceneActivation = true;
		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
		internal string scene;
	}
}
