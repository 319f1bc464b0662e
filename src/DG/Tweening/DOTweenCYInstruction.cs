/*
 * Coroutine yield instructions that suspend a Unity coroutine until a tween reaches some state.
 * Each class keeps the tween it was built with, and Unity polls keepWaiting every frame, resuming
 * the coroutine once it returns false. Every condition starts with t.active, so killing the tween
 * always ends the wait, whether or not the awaited state was ever reached.
 */
using UnityEngine;

namespace DG.Tweening
{
	/// <summary>
	/// Custom coroutine yield instructions which can be used in Unity 5.3 or later versions.
	/// </summary>
	public static class DOTweenCYInstruction
	{
		/// <summary>
		/// Waits until the tween is completed or killed.
		/// <para>Usage example: yield return myTween.WaitForCompletion();</para>
		/// </summary>
		public class WaitForCompletion : CustomYieldInstruction
		{
			readonly Tween t;

			public WaitForCompletion(Tween tween) { t = tween; }
			/// <summary>
			/// Stops waiting on completion or kill, whichever comes first.
			/// </summary>
			public override bool keepWaiting { get { return t.active && !t.IsComplete(); } }
		}

		/// <summary>
		/// Waits until the tween is rewinded automatically or manually.
		/// <para>Usage example: yield return myTween.WaitForRewind();</para>
		/// </summary>
		public class WaitForRewind : CustomYieldInstruction
		{
			readonly Tween t;

			public WaitForRewind(Tween tween) { t = tween; }
			/// <summary>
			/// Rewind is read as a zero position after the tween has played once: with playedOnce
			/// set, position 0 makes the product 0 and the wait ends, while a non-zero position
			/// keeps it going.
			/// </summary>
			public override bool keepWaiting { get { return t.active && (!t.playedOnce || t.position * (t.CompletedLoops() + 1) > 0); } }
		}

		/// <summary>
		/// Waits until the tween is killed.
		/// <para>Usage example: yield return myTween.WaitForKill();</para>
		/// </summary>
		public class WaitForKill : CustomYieldInstruction
		{
			readonly Tween t;

			public WaitForKill(Tween tween) { t = tween; }
			public override bool keepWaiting { get { return t.active; } }
		}

		/// <summary>
		/// Waits until the tween has gone through the given amount of loops.
		/// <para>Usage example: yield return myTween.WaitForElapsedLoops(2);</para>
		/// </summary>
		public class WaitForElapsedLoops : CustomYieldInstruction
		{
			readonly Tween t;
			readonly int elapsedLoops;

			public WaitForElapsedLoops(Tween tween, int elapsedLoops)
			{
				t = tween;
				this.elapsedLoops = elapsedLoops;
			}

			/// <summary>
			/// With elapsedLoops 2, the wait lasts while CompletedLoops returns 0 or 1 and ends
			/// once it reaches 2.
			/// </summary>
			public override bool keepWaiting { get { return t.active && t.CompletedLoops() < elapsedLoops; } }
		}

		/// <summary>
		/// Waits until the tween has reached the given position.
		/// <para>Usage example: yield return myTween.WaitForPosition(2);</para>
		/// </summary>
		public class WaitForPosition : CustomYieldInstruction
		{
			readonly Tween t;
			readonly float position;

			public WaitForPosition(Tween tween, float position)
			{
				t = tween;
				this.position = position;
			}

			/// <summary>
			/// Position is scaled by completed loops plus one: at position 1.5 after one completed
			/// loop the value is 3, which ends a wait for 2.
			/// </summary>
			public override bool keepWaiting { get { return t.active && t.position * (t.CompletedLoops() + 1) < position; } }
		}

		/// <summary>
		/// Waits until the tween has started.
		/// <para>Usage example: yield return myTween.WaitForStart();</para>
		/// </summary>
		public class WaitForStart : CustomYieldInstruction
		{
			readonly Tween t;

			public WaitForStart(Tween tween) { t = tween; }
			public override bool keepWaiting { get { return t.active && !t.playedOnce; } }
		}
	}
}
