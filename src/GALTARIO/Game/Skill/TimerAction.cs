/*
 * Pools timer entries, each pairing an expiry time and an action with a skill id. Create reuses a
 * released instance when the queue holds one and overwrites all three fields; otherwise it
 * allocates a new one. Release puts an instance back and records the largest pool size seen, and
 * Clear empties the pool. A released instance must not be kept in use, because Create may hand it
 * out again.
 */
using System;
using System.Collections.Generic;
using GALTARIO.Common.Model;

namespace GALTARIO.Game.Skill {
	public class TimerAction {
		public float expirationTime;
		public Action execute;
		public ID skillId;

		private TimerAction(float expirationTime, Action action, ID skillId) {
			this.expirationTime = expirationTime;
			execute = action;
			this.skillId = skillId;
		}

		private static Queue<TimerAction> cache = new Queue<TimerAction>();
		/// <summary>
		/// The largest pool size seen so far; Clear resets it to zero.
		/// </summary>
		private static int maxCacheCount = 0;

		private TimerAction @set(float expirationTime, Action action, ID skillId) {
			this.expirationTime = expirationTime;
			execute = action;
			this.skillId = skillId;
			return this;
		}

		public static TimerAction Create(float expirationTime, Action action, ID skillId) {
			if (cache.Count > 0) {
				return cache.Dequeue().@set(expirationTime, action, skillId);
			}
			return new TimerAction(expirationTime, action, skillId);
		}

		public static void Release(TimerAction timerAction) {
			cache.Enqueue(timerAction);
			if (cache.Count > maxCacheCount) {
				maxCacheCount = cache.Count;
			}
		}

		public static void Clear() {
			cache.Clear();
			maxCacheCount = 0;
		}
	}
}
