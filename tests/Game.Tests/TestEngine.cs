using System;
using System.IO;
using GameServer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	// Sets the engine up on fresh folders; table files are written by the server's TableFiles.
	public static class TestEngine
	{
		public static string DataPath;

		public static void Setup()
		{
			string root = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			DataPath = Path.Combine(root, "data");
			string resources = Path.Combine(root, "Resources");
			Directory.CreateDirectory(resources);
			EngineHost.Setup(DataPath, resources, 1280, 720);
		}

		// The project's tables (stubs/GameServer/tables, copied beside the tests).
		public static TableFiles ProjectTables()
		{
			return new TableFiles(Path.Combine(AppContext.BaseDirectory, "tables"));
		}
	}
}
