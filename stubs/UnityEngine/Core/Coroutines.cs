// Stand-in for Unity's coroutines (no engine here): the yield instructions, AsyncOperation, and the scheduler the frame loop resumes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal Coroutines.Routine routine;

		internal Coroutine()
		{
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_IsDone;
		internal float m_Progress;

		public bool isDone
		{
			get { return m_IsDone; }
		}

		public float progress
		{
			get { return m_Progress; }
		}

		public bool allowSceneActivation { get; set; } = true;

		internal void Complete()
		{
			m_Progress = 1f;
			m_IsDone = true;
		}
	}

	// The scheduler. A yielded value waits: null, WaitForSeconds and AsyncOperation until after Update (of a later
	// frame), WaitForFixedUpdate after FixedUpdate, WaitForEndOfFrame after OnGUI, a Coroutine until it ends; an
	// IEnumerator runs nested at once.
	internal static class Coroutines
	{
		internal class Routine
		{
			public MonoBehaviour owner;
			public Coroutine handle;
			public Stack<IEnumerator> stack = new Stack<IEnumerator>();
			public int waitPhase;
			public int minFrame;
			public float until;
			public AsyncOperation op;
			public Routine waitingFor;
			public List<Routine> waiters = new List<Routine>();
			public bool done;
		}

		static List<Routine> routines = new List<Routine>();

		internal static void Reset()
		{
			routines.Clear();
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator e)
		{
			Routine r = new Routine();
			r.owner = owner;
			r.stack.Push(e);
			r.handle = new Coroutine();
			r.handle.routine = r;
			routines.Add(r);
			Step(r);
			return r.handle;
		}

		static void Step(Routine r)
		{
			while (!r.done)
			{
				IEnumerator e = r.stack.Peek();
				bool more;
				try
				{
					more = e.MoveNext();
				}
				catch (Exception ex)
				{
					Debug.LogException(ex);
					Finish(r);
					return;
				}
				if (r.done)
				{
					return;
				}
				if (!more)
				{
					r.stack.Pop();
					if (r.stack.Count == 0)
					{
						Finish(r);
						return;
					}
					continue;
				}
				object y = e.Current;
				if (y is IEnumerator)
				{
					r.stack.Push((IEnumerator)y);
					continue;
				}
				Schedule(r, y);
				return;
			}
		}

		static void Schedule(Routine r, object y)
		{
			int frame = EngineHost.frame;
			int phase = EngineHost.phase;
			r.until = 0f;
			r.op = null;
			r.waitingFor = null;
			r.waitPhase = EngineHost.PhaseUpdate;
			r.minFrame = frame + 1;
			if (y is WaitForFixedUpdate)
			{
				r.waitPhase = EngineHost.PhaseFixed;
				r.minFrame = phase < EngineHost.PhaseFixed ? frame : frame + 1;
			}
			else if (y is WaitForEndOfFrame)
			{
				r.waitPhase = EngineHost.PhaseEnd;
				r.minFrame = phase < EngineHost.PhaseEnd ? frame : frame + 1;
			}
			else if (y is WaitForSeconds)
			{
				r.until = Time.time + ((WaitForSeconds)y).seconds;
			}
			else if (y is AsyncOperation)
			{
				r.op = (AsyncOperation)y;
			}
			else if (y is Coroutine)
			{
				Routine child = ((Coroutine)y).routine;
				if (child != null && !child.done)
				{
					r.waitPhase = -1;
					r.waitingFor = child;
					child.waiters.Add(r);
				}
			}
		}

		static void Finish(Routine r)
		{
			if (r.done)
			{
				return;
			}
			r.done = true;
			routines.Remove(r);
			foreach (Routine w in r.waiters)
			{
				if (!w.done && w.waitingFor == r)
				{
					w.waitingFor = null;
					Step(w);
				}
			}
		}

		// resumes the routines waiting for this phase of the frame
		internal static void Resume(int phase)
		{
			foreach (Routine r in routines.ToArray())
			{
				if (r.done || r.waitPhase != phase || EngineHost.frame < r.minFrame)
				{
					continue;
				}
				if (Time.time + 0.0001f < r.until || r.op != null && !r.op.isDone)
				{
					continue;
				}
				if (!r.owner || !r.owner.m_GameObject.activeInHierarchy)
				{
					Finish(r);
					continue;
				}
				Step(r);
			}
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Routine r in routines.ToArray())
			{
				if ((object)r.owner == (object)owner)
				{
					Finish(r);
				}
			}
		}

		// a destroyed script: its coroutines end
		internal static void Forget(MonoBehaviour owner)
		{
			StopAll(owner);
		}
	}
}
