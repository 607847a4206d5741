// Stand-in for Unity's MonoBehaviour, coroutines and game time: not the engine, only what the library
// and its host call.
namespace UnityEngine
{
	using System.Collections;
	using System.Collections.Generic;

	public class MonoBehaviour : Component
	{
		private static readonly List<Routine> m_routines = new List<Routine>();
		private static float m_time;
		internal static int frameCount;

		private sealed class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator steps;
			public float wakeTime;
		}

		/// <summary>
		/// Runs the coroutine at once up to its first yield, then once a frame while its behaviour lives.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			var entry = new Routine { owner = this, steps = routine };
			m_routines.Add(entry);
			Step(entry);
		}

		/// <summary>
		/// Not part of Unity, whose engine runs its own frames: the host calls this to run one frame,
		/// advancing game time by the given seconds, then to destroy what Destroy was given.
		/// </summary>
		public static void RunFrame(float seconds)
		{
			m_time += seconds;
			frameCount++;
			foreach (var entry in m_routines.ToArray())
			{
				if (!entry.owner)
				{
					m_routines.Remove(entry);
				}
				else if (m_time >= entry.wakeTime)
				{
					Step(entry);
				}
			}

			DestroyPending();
		}

		private static void Step(Routine entry)
		{
			if (entry.steps.MoveNext())
			{
				var wait = entry.steps.Current as WaitForSeconds;
				entry.wakeTime = m_time + (null == wait ? 0f : wait.seconds);
			}
			else
			{
				m_routines.Remove(entry);
			}
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}
}
