/*
 * Keeps a single manager instance that forwards achievement calls to the service from
 * ServiceLocator. Start disables the component when no service exists; otherwise it tracks the
 * service's running state through a listener. A client is fetched only while the service runs, and
 * every write or read is ignored without one. Writes become AchievementOp objects in a queue that
 * one coroutine runs at a paced rate. Client events for finished achievements mark them unclaimed
 * in game flags, and the game is saved a frame later. Static methods forward to the live instance
 * and do nothing, or return an empty list, when there is none.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GALTARIO.Common.Service;
using GALTARIO.Common.Service.Achievement;
using GALTARIO.Common.Service.TG;
using GALTARIO.Common.Unity;
using GALTARIO.Game.Service;
using GALTARIO.Util;
using GALTARIO.Game.Model;

namespace GALTARIO.Game.Scene
{
	public class AchievementManager : UnitySingleton<AchievementManager>
	{
		public static Logger logger = LogManager.GetCurrentClassLogger();
		static float submitDelay = 0.1f;
		static float waitDelay = 0.5f;

		[SerializeField]
		bool running = false;
		IService baseService;
		IAchievementService achievementService;
		AchievementClient achievementClient;

		Queue<AchievementOp> pendingOperations;


		/// <summary>
		/// A second manager is destroyed at once, so the first instance stays the only one.
		/// </summary>
		protected override void Awake()
		{
			if (UnitySingleton<AchievementManager>._instance == null)
			{
				base.Awake();
			}
			else
			{
				DestroyImmediate(gameObject);
			}
		}

		protected override void Start()
        {
			running = false;
			baseService = null;
			achievementService = ServiceLocator.Achievements;
			achievementClient = null;

            // With no service, the component is disabled and its fields stay null, so every later
            // call sees no client.
            if (achievementService == null)
            {
                enabled = false;
            }
            else
            {
				base.Start();

				baseService = achievementService as IService;
				if (baseService != null)
				{
					running = baseService.IsRunning;

					baseService.RegisterRunStateListener(OnServiceStateChanged);
				}
            }


			if (running)
			{
				achievementClient = getAchievementClient();
			}
			else
			{
				achievementClient = null;
			}

			// The list is fetched only for the log line below.
			List<IAchievement> list;
			if (achievementClient != null)
			{
				list = achievementService.GetAchievements();
			}
			else
			{
				list = null;
			}

			if (logger.LogEnabled)
			{
				logger.Log("Start {0} enabled={1} achievements={2} achievementClient={3}", this, enabled, (list == null ? 0 : list.Count), achievementClient);
			}
		}

		protected override void OnDestroy()
		{
			if (baseService != null)
			{
				baseService.UnregisterRunStateListener(OnServiceStateChanged);
			}
			// The client outlives the scene: a destroyed manager must no longer answer its events.
			if (achievementClient != null)
			{
				achievementClient.OnProgressSuccess -= OnProgressSuccess;
				achievementClient.OnProgressError -= OnProgressError;
				achievementClient.OnUnlock -= OnUnlock;
				achievementClient.OnReveal -= OnReveal;
			}

			base.OnDestroy();
		}

        /// <summary>
        /// Reacts only to real changes. Going up fetches a fresh client with its event handlers.
        /// Going down drops the client, so queue and read calls are ignored until the service runs
        /// again.
        /// </summary>
        void OnServiceStateChanged(bool running)
        {
            if (this.running != running)
            {
				this.running = running;

				List<IAchievement> list;
				if (running)
				{
					list = achievementService.GetAchievements();
					achievementClient = getAchievementClient();
				}
				else
				{
					list = new List<IAchievement>();
					if (achievementClient != null)
					{
						achievementClient = null;
					}
				}

				logger.Log("OnServiceStateChanged {0} achievements={1} achievementClient={2}", this, list.Count, achievementClient);
			}
        }

        AchievementClient getAchievementClient()
        {
			AchievementService impl = achievementService as AchievementService;
			if (impl == null)
			{
				return null;
			}

			// Client event handlers are added on each fetch, so each running transition adds
			// another subscription; OnDestroy removes them from the current client.
			AchievementClient client = impl.GetAchievementClient();
			if (client != null)
			{
				client.OnProgressSuccess += OnProgressSuccess;
				client.OnProgressError += OnProgressError;
				client.OnUnlock += OnUnlock;
				client.OnReveal += OnReveal;
			}

			return client;
		}

        /// <summary>
        /// Every instance operation checks for a client, yet the call itself goes to
        /// achievementService.
        /// </summary>
        public void _ShowUI()
        {
			if (achievementClient != null)
			{
				achievementService.ShowUI();
			}
		}

		public void _SetProgress(string id, double progress)
		{
			if (achievementClient != null)
			{
				// The service is captured now, so the queued op still runs even if the client is
				// dropped before its turn.
				addToPendingQueue(new AchievementSetProgress(achievementService, id, progress));
			}
		}

		public void _Increment(string id, int amount)
		{
			if (achievementClient != null)
			{
				addToPendingQueue(new AchievementIncrement(achievementService, id, amount));
			}
		}

		public void _Reveal(string id)
		{
			if (achievementClient != null)
			{
				addToPendingQueue(new AchievementReveal(achievementService, id));
			}
		}

		public void _Unlock(string id)
		{
			if (achievementClient != null)
			{
				addToPendingQueue(new AchievementUnlock(achievementService, id));
			}
		}

		public List<IAchievement> _GetAchievements()
		{
			if (achievementClient != null)
			{
				return achievementService.GetAchievements();
			}

			return new List<IAchievement>();
		}

		public IAchievement GetAchievement(string id)
		{
			if (achievementClient != null)
			{
				return achievementService.GetAchievement(id);
			}

			return null;
		}

		/// <summary>
		/// Only a completed achievement is recorded; an unknown id is logged as an error.
		/// </summary>
		void OnProgressSuccess(string id)
		{
			IAchievement achievement = GetAchievement(id);
			if (achievement != null)
			{
				logger.Log("OnProgressSuccess {0} achievement={1}", this, achievement);

				if (achievement.completed)
				{
					achievementCompleted(achievement);
				}
			}
			else
			{
				logger.LogError("OnProgressSuccess {0} UNKOWN id={1}", this, id);
			}
		}

		void OnProgressError(string id)
		{
			IAchievement achievement = GetAchievement(id);
			if (achievement != null)
			{
				logger.Log("OnProgressError {0} achievement={1}", this, achievement);
			}
			else
			{
				logger.LogWarning("OnProgressError {0} UNKOWN id={1}", this, id);
			}

		}

		/// <summary>
		/// An unlock records completion directly; an unknown id here or in OnReveal is ignored.
		/// </summary>
		void OnUnlock(string id)
		{
			IAchievement achievement = GetAchievement(id);
			if (achievement != null)
			{
				logger.Log("OnUnlock {0} {1}", this, achievement);
				achievementCompleted(achievement);
			}
		}

		void OnReveal(string id)
		{
			IAchievement achievement = GetAchievement(id);
			if (achievement != null)
			{
				logger.Log("OnReveal {0} {1}", this, achievement);
			}
		}

		/// <summary>
		/// The save runs only when the flag call reports a change, and _saveGame's yield defers it
		/// by one frame.
		/// </summary>
		void achievementCompleted(IAchievement achievement)
		{
			bool dataChanged = Storage.GameFlags.SetUnclaimedAchievements(achievement.id);
            if (dataChanged)
            {
                StartCoroutine(_saveGame());
            }

			if (logger.LogEnabled)
			{
				logger.Log("achievementCompleted {0} achievement={1}", this, GetAchievement(achievement.id));
			}
		}

		IEnumerator _saveGame()
        {
            yield return null;
            Storage.SaveGame();
        }

		/// <summary>
		/// The first call creates the queue and starts the only _excecute coroutine. Unity runs a
		/// coroutine up to its first yield inside StartCoroutine, so that first op has already
		/// executed and the log shows pendingCount 0.
		/// </summary>
		void addToPendingQueue(AchievementOp op)
		{
			if (pendingOperations == null)
			{
				pendingOperations = new Queue<AchievementOp>();
				pendingOperations.Enqueue(op);

				StartCoroutine(_excecute());
			}
			else
			{
				pendingOperations.Enqueue(op);
			}

			if (logger.LogEnabled)
			{
				logger.Log("addToPendingQueue pendingCount={0} QUEUE={1} id={2}", pendingOperations.Count, op.GetType().Name, op.id);
			}
		}

		/// <summary>
		/// Runs for the manager's lifetime: one op per submitDelay (0.1 s) while ops are waiting,
		/// and a check every waitDelay (0.5 s) when the queue is empty. Three ops queued together
		/// run about 0.1 s apart. The two wait objects are built once and reused.
		/// </summary>
		IEnumerator _excecute()
		{
			WaitForSeconds submit = new WaitForSeconds(submitDelay);
			WaitForSeconds wait = new WaitForSeconds(waitDelay);
			for (; ; )
			{
				if (pendingOperations.Count > 0)
				{
					AchievementOp op = pendingOperations.Dequeue();

					if (logger.LogEnabled)
					{
						logger.Log("EXECUTE pendingCount={0} {1} id={2}", pendingOperations.Count, op.GetType().Name, op.id);
					}

					op.execute();

					yield return submit;
				}
				else
				{
					yield return wait;
				}
			}
		}

		public override string ToString()
		{
			// "run" needs the service running and a client, "NO-CLIENT" means running without a
			// client, and "FALSE" means not running.
			string status = running ? (achievementClient != null ? "run" : "NO-CLIENT") : "FALSE";
			return string.Format("Achievements {0}", status);
		}


		#region STATIC APIs
		public static void ShowUI()
		{
			if (UnitySingleton<AchievementManager>._instance != null)
			{
				UnitySingleton<AchievementManager>._instance._ShowUI();
			}
		}

		public static void SetProgress(string id, double progress)
		{
			if (UnitySingleton<AchievementManager>._instance != null)
			{
				UnitySingleton<AchievementManager>._instance._SetProgress(id, progress);
			}
		}

		public static void Increment(string id, int amount)
		{
			if (UnitySingleton<AchievementManager>._instance != null)
			{
				UnitySingleton<AchievementManager>._instance._Increment(id, amount);
			}
		}

		/// <summary>
		/// Each element's id gets the same amount; an empty array does nothing.
		/// </summary>
		public static void Increment(int amount, params GCA[] gca)
		{
			if (UnitySingleton<AchievementManager>._instance != null && gca.Length > 0)
			{
				for (int i = 0; i < gca.Length; i++)
				{
					UnitySingleton<AchievementManager>._instance._Increment(gca[i].id, amount);
				}
			}

		}

		public static void Increment(int amount, params string[] id)
		{
			if (UnitySingleton<AchievementManager>._instance != null && id.Length > 0)
			{
				for (int i = 0; i < id.Length; i++)
				{
					UnitySingleton<AchievementManager>._instance._Increment(id[i], amount);
				}
			}
		}

		public static void Reveal(string id)
		{
			if (UnitySingleton<AchievementManager>._instance != null)
			{
				UnitySingleton<AchievementManager>._instance._Reveal(id);
			}
		}

		public static void Unlock(string id)
		{
			if (UnitySingleton<AchievementManager>._instance != null)
			{
				UnitySingleton<AchievementManager>._instance._Unlock(id);
			}
		}

		public static List<IAchievement> GetAchievements()
		{
			if (UnitySingleton<AchievementManager>._instance != null)
			{
				return UnitySingleton<AchievementManager>._instance._GetAchievements();
			}

			return new List<IAchievement>();
		}
		#endregion
	}

	/// <summary>
	/// One queued write. The service and id are fixed at construction, and execute makes the call
	/// when the coroutine dequeues the op.
	/// </summary>
	internal abstract class AchievementOp
	{
		protected readonly IAchievementService service;
		public readonly string id;
		public AchievementOp(IAchievementService service, string id)
		{
			this.service = service;
			this.id = id;
		}

		public abstract void execute();
	}

	internal class AchievementSetProgress : AchievementOp
	{
		readonly double progress;
		public AchievementSetProgress(IAchievementService service, string id, double progress) : base(service, id)
		{
			this.progress = progress;
		}

        /// <summary>
        /// Logs, then forwards to the service; each subclass's execute follows this pattern with
        /// its own service call.
        /// </summary>
        public override void execute()
        {
			AchievementManager.logger.Log("{0} id={1} progress={2}", GetType().Name, id, progress);
			service.SetProgress(id, progress);
        }
    }

	internal class AchievementIncrement : AchievementOp
	{
		readonly int amount;
		public AchievementIncrement(IAchievementService service, string id, int amount) : base(service, id)
		{
			this.amount = amount;
		}

        public override void execute()
        {
			AchievementManager.logger.Log("{0} id={1} amount={2}", GetType().Name, id, amount);
			service.Increment(id, amount);
        }
    }

	internal class AchievementReveal : AchievementOp
	{
		public AchievementReveal(IAchievementService service, string id) : base(service, id)
		{
		}

        public override void execute()
        {
			AchievementManager.logger.Log("{0} id={1}", GetType().Name, id);
			service.Reveal(id);
        }
    }
}
