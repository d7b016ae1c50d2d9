// Stand-in for Unity's coroutines, yield instructions (WaitForSeconds, WaitForFixedUpdate, WaitForEndOfFrame, CustomYieldInstruction, AsyncOperation) (the engine is not here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool finished;
		internal Engine.WaitKind waitKind;
		internal object waitingFor;
		internal int waitFrame, waitPhase;
		internal float resumeTime;
		internal readonly List<Coroutine> waiters = new List<Coroutine>();

		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	// Yielded, it holds the coroutine while keepWaiting is true
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal AsyncOperation() { }
		public bool isDone { get; internal set; }
	}

	internal static partial class Engine
	{
		internal enum WaitKind { Frame, FixedUpdate, EndOfFrame, Nested }

		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		// counts the frame's phases, so that a coroutine resumes only in a phase that began after it yielded
		static int phase;

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (owner.destroyed || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(coroutine);
			Advance(coroutine);
			return coroutine;
		}

		// The caller's own enumerator is stepped, so its Current stays readable
		static void Advance(Coroutine coroutine)
		{
			if (coroutine.finished) return;
			bool moved;
			try
			{
				moved = coroutine.routine.MoveNext();
			}
			catch (Exception exception)
			{
				Debug.LogException(exception, coroutine.owner);
				Finish(coroutine, true);
				return;
			}
			if (coroutine.finished) return;
			if (!moved)
			{
				Finish(coroutine, true);
				return;
			}
			object yielded = coroutine.routine.Current;
			coroutine.waitingFor = yielded;
			coroutine.waitFrame = Time.frameCount;
			coroutine.waitPhase = phase;
			coroutine.waitKind = WaitKind.Frame;
			if (yielded is WaitForFixedUpdate) coroutine.waitKind = WaitKind.FixedUpdate;
			else if (yielded is WaitForEndOfFrame) coroutine.waitKind = WaitKind.EndOfFrame;
			else if (yielded is WaitForSeconds wait) coroutine.resumeTime = Time.time + wait.seconds;
			else if (yielded is Coroutine nested && !nested.finished)
			{
				coroutine.waitKind = WaitKind.Nested;
				nested.waiters.Add(coroutine);
			}
		}

		// A coroutine that ends (or fails) lets the ones waiting on it go on at once; a stopped one does not
		static void Finish(Coroutine coroutine, bool resumeWaiters)
		{
			coroutine.finished = true;
			if (!resumeWaiters) return;
			foreach (Coroutine waiter in coroutine.waiters.ToArray())
				if (!waiter.finished && waiter.waitKind == WaitKind.Nested && waiter.waitingFor == coroutine) Advance(waiter);
			coroutine.waiters.Clear();
		}

		static bool Ready(Coroutine coroutine)
		{
			if (coroutine.waitFrame >= Time.frameCount) return false;
			object waitingFor = coroutine.waitingFor;
			if (waitingFor is WaitForSeconds) return Time.time >= coroutine.resumeTime;
			if (waitingFor is AsyncOperation operation) return operation.isDone;
			if (waitingFor is CustomYieldInstruction instruction)
			{
				try
				{
					return !instruction.keepWaiting;
				}
				catch (Exception exception)
				{
					Debug.LogException(exception, coroutine.owner);
					return true;
				}
			}
			// Anything else that was yielded waits just one frame, and that includes a plain
			// IEnumerator. This stub never steps such an enumerator, whereas Unity runs a yielded
			// IEnumerator as a nested coroutine and resumes this one when it ends.
			return true;
		}

		static void ResumeCoroutines(WaitKind kind)
		{
			int currentPhase = ++phase;
			foreach (Coroutine coroutine in coroutines.ToArray())
			{
				if (coroutine.finished || coroutine.waitKind != kind || coroutine.waitPhase >= currentPhase) continue;
				if (kind == WaitKind.Frame && !Ready(coroutine)) continue;
				Advance(coroutine);
			}
		}

		internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine, IEnumerator enumerator)
		{
			if (routine == null && enumerator == null) return;
			foreach (Coroutine coroutine in coroutines)
				if (ReferenceEquals(coroutine.owner, owner) && !coroutine.finished && (coroutine == routine || (enumerator != null && coroutine.routine == enumerator))) Finish(coroutine, false);
		}

		internal static void StopAllCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine coroutine in coroutines)
				if (!coroutine.finished && ReferenceEquals(coroutine.owner, owner)) Finish(coroutine, false);
		}
	}
}
