using System;
using System.IO;
using RALRAREX;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	// Sets the engine up on fresh folders and writes table files as the game reads them.
	public static class TestEngine
	{
		public static string DataPath;
		public static string ResourcesRoot;

		public static void Setup()
		{
			string root = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			DataPath = Path.Combine(root, "data");
			ResourcesRoot = Path.Combine(root, "Resources");
			Directory.CreateDirectory(ResourcesRoot);
			EngineHost.Setup(DataPath, ResourcesRoot, 1280, 720);
		}

		public static void WriteTable(string path, int rowCount, Action<BinaryWriter> rows)
		{
			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write(rowCount);
			rows?.Invoke(writer);
			writer.Flush();
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, CryptoUtil.EncryptBinary(Table.Password, stream.ToArray()));
		}

		public static void WriteStringRow(BinaryWriter writer, int index, string text)
		{
			writer.Write(index);
			writer.Write(text);
		}
	}
}
