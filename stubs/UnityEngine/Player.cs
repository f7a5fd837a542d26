// Stand-in for the engine's player loop (UnityEngine): a simulated clock, Start and Update on the
// scene's behaviours, coroutines and camera rendering. Frame is this stand-in's own call.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Player
	{
		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator routine;
			public int frame;
		}

		internal static float time;
		static int g_Frame;
		static List<Routine> g_Routines = new List<Routine>();

		/// <summary>
		/// Runs one frame that lasts the given seconds of the simulated clock.
		/// </summary>
		public static void Frame(float seconds)
		{
			time += seconds;
			g_Frame++;
			foreach (Object o in Object.g_Live.ToArray()) {
				var b = o as Behaviour;
				if (b && b.enabled && !b.started) {
					b.started = true;
					b.sendMessage("Start");
				}
			}
			foreach (Object o in Object.g_Live.ToArray()) {
				var b = o as Behaviour;
				if (b && b.enabled && b.started)
					b.sendMessage("Update");
			}
			resume(false);
			foreach (Object o in Object.g_Live.ToArray()) {
				var cam = o as Camera;
				if (cam && cam.enabled)
					cam.Render();
			}
			resume(true);
			Input.endFrame();
		}

		internal static void startCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var r = new Routine { owner = owner, routine = routine };
			if (step(r))
				g_Routines.Add(r);
		}

		static bool step(Routine r)
		{
			r.frame = g_Frame;
			return r.owner && r.routine.MoveNext();
		}

		static void resume(bool endOfFrame)
		{
			foreach (Routine r in g_Routines.ToArray()) {
				object wait = r.routine.Current;
				bool ready;
				if (wait is WaitForEndOfFrame)
					ready = endOfFrame;
				else // null, a WWW (which has finished) or WaitForSeconds: from the next frame on
					ready = !endOfFrame && r.frame < g_Frame && (!(wait is WaitForSeconds) || time >= ((WaitForSeconds)wait).until);
				if (!r.owner || (ready && !step(r)))
					g_Routines.Remove(r);
			}
		}
	}

	public sealed class WaitForSeconds
	{
		internal float until;

		public WaitForSeconds(float seconds)
		{
			until = Player.time + seconds;
		}
	}

	public sealed class WaitForEndOfFrame
	{
	}
}
