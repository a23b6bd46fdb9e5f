using System;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

// The engine stand-in is one process-wide world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// The game started through the host example, as a player starts it: the start scene, the
	/// server stand-in, and commands typed as in stubs/Player. The log is kept for the asserts.
	/// </summary>
	public sealed class Farm : IDisposable
	{
		public readonly Session Session;
		public readonly StringWriter Log = new StringWriter();
		// The game takes its save path once a process, so every farm here saves in one folder.
		static readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "farm-" + Guid.NewGuid().ToString("N"));

		/// <param name="keepSave">Start again on the last farm's save instead of a new game.</param>
		/// <param name="tutorial">Show the tutorial; else its steps count as done (its mask keeps taps from the farm).</param>
		public Farm(bool login = true, bool keepSave = false, TimeSpan clockOffset = default(TimeSpan), bool tutorial = false)
		{
			// A new game starts in an empty folder: no save, and no clock the host kept.
			if (!keepSave && Directory.Exists(SaveFolder))
			{
				Directory.Delete(SaveFolder, true);
			}
			// QuestMgr is a static singleton the game makes once a process, RoomView's is set when
			// the form is first made; each farm here is a new process for them.
			ELSANO.QuestMgr.Instance = new ELSANO.QuestMgr();
			RoomView.Instance = null;
			Host.Log = Log;
			UnityEngine.Random.InitState(7);
			Session = new Session(SaveFolder, clockOffset);
			foreach (GuideAttr guide in GuideAttr.mTemplateList.Values)
			{
				guide.m_bFinish = !tutorial;
			}
			if (login)
			{
				Do("click LoginView OnClickLogin");
				Do("wait 20");
			}
		}

		/// <summary>Pen 1 built from its room form (room 0 unlocks at once), back on the main view.</summary>
		public ELSANO.Room BuildFirstPen()
		{
			Do("tap fangzi");
			Do("click RoomView OnClickUpLvRoom");
			Do("wait 1");
			Do("click RoomView OnClickClose");
			return ELSANO.RoomManager.Instance.GetRoom(0);
		}

		public string Do(string line)
		{
			return Session.Exec(line);
		}

		public void Dispose()
		{
			Session.Stop();
		}
	}
}
