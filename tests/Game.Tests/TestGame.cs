using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using UnityEngine;

namespace Game.Tests
{
	// The stand-in server started in-process on a free loopback port, and the game booted against it the way run/ does.
	public sealed class TestGame : IDisposable
	{
		public readonly WebApplication Server;
		public readonly string Url;

		public TestGame()
		{
			// A loopback address of its own, so the relay's fixed ports don't meet another run's; another on a clash.
			for (int tries = 0; Server == null; ++tries)
			{
				string host = "127.0.0." + System.Random.Shared.Next(2, 250);
				try
				{
					Server = GameServer.StandInServer.Start("http://" + host + ":0", Path.Combine(Path.GetTempPath(), "game-tests-server-" + Guid.NewGuid().ToString("N")));
				}
				catch (System.Net.Sockets.SocketException) when (tries < 5)
				{
				}
			}
			Url = Server.Urls.First();
			TestEngine.Setup();
		}

		// Boots the game from its splash scene, as the start does, on the test's data folder. The flag the tests wait
		// on is the game's static, so a former test's value is cleared first.
		public void Boot()
		{
			// The statics an earlier test's game left, as a new process would have them.
			JALRODEX.Sharing.isSuccessSetTables = false;
			JALRODEX.Sharing.IsMultiuser = JALRODEX.Sharing.IsFieldBattleMode = JALRODEX.Sharing.IsPvPMode = JALRODEX.Sharing.IsPvPAIMode = false;
			JALRODEX.Sharing.IsTutorial = JALRODEX.Sharing.IsDailyDungeon = JALRODEX.Sharing.IsRaidBattle = JALRODEX.Sharing.IsInfinityDungeon = false;
			JALRODEX.Sharing.SeasonInfoData = null;
			JALRODEX.TimeHelper.SetTimeScaleImmediately(1f);
			Run.Program.Boot(Url, TestEngine.DataPath, ResourcesFolder());
		}

		public bool RunUntil(Func<bool> condition, float maxSeconds)
		{
			return EngineHost.RunUntil(condition, maxSeconds);
		}

		public static string ResourcesFolder()
		{
			for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
			{
				string path = Path.Combine(dir.FullName, "src", "Resources");
				if (Directory.Exists(path))
					return path;
			}
			throw new DirectoryNotFoundException("src/Resources");
		}

		public void Dispose()
		{
			Server.StopAsync().GetAwaiter().GetResult();
			// Disposed too, so its configuration's file watchers (inotify instances, a few per user on the machine) don't pile up.
			Server.DisposeAsync().AsTask().GetAwaiter().GetResult();
		}
	}
}
