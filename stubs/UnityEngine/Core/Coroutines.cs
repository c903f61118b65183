// Stand-in for UnityEngine's Coroutine and yield instructions (engine stand-in, see README).
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal object current;
		internal float resumeAt;
		internal int yieldFrame;
		internal Coroutine waiter;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		// Runs the routine until it yields something that is not already satisfied.
		internal void Step()
		{
			while (!done)
			{
				bool more;
				try
				{
					more = routine.MoveNext();
				}
				catch (Exception e)
				{
					StandInHost.Report(e);
					more = false;
				}
				if (done)
					return;
				if (!more)
				{
					done = true;
					Coroutine w = waiter;
					waiter = null;
					if (w != null && !w.done)
						w.Step();
					return;
				}
				current = routine.Current;
				yieldFrame = Time.frameCount;
				if (current is WaitForSeconds ws)
					resumeAt = Time.time + ws.seconds;
				else if (current is CustomYieldInstruction cy)
				{
					if (!cy.keepWaiting)
						continue;
				}
				else if (current is IEnumerator nested)
					current = owner.StartCoroutine(nested);
				if (current is Coroutine child)
				{
					if (child.done)
						continue;
					child.waiter = this;
				}
				return;
			}
		}

		// Whether the awaited thing is over in the given phase of the frame.
		internal bool Ready(StandInHost.Phase phase)
		{
			if (current is WaitForEndOfFrame)
				return phase == StandInHost.Phase.EndOfFrame;
			if (current is WaitForFixedUpdate)
				return phase == StandInHost.Phase.Fixed && yieldFrame != Time.frameCount;
			if (phase != StandInHost.Phase.Update || yieldFrame == Time.frameCount)
				return false;
			if (current is WaitForSeconds)
				return Time.time >= resumeAt;
			if (current is CustomYieldInstruction cy)
				return !cy.keepWaiting;
			if (current is AsyncOperation op)
				return op.isDone;
			return !(current is Coroutine);
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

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

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	// Counts from its first check and re-arms when over, so one instance can be yielded again (the game caches one).
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float waitTime;
		float until = -1f;

		public WaitForSecondsRealtime(float time)
		{
			waitTime = time;
		}

		public override bool keepWaiting
		{
			get
			{
				if (until < 0f)
					until = Time.realtimeSinceStartup + waitTime;
				if (Time.realtimeSinceStartup < until)
					return true;
				until = -1f;
				return false;
			}
		}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;

		public WaitUntil(Func<bool> predicate)
		{
			this.predicate = predicate;
		}

		public override bool keepWaiting { get { return !predicate(); } }
	}
}
