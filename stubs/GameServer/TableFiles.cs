// Stand-in for the game's table CDN: turns the plain rows of tables/<Type>.json into the encrypted table files the game reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	// Each JSON file holds {"layout": "...", "rows": [[...], ...]}. Layout tokens, in ReadBinary order:
	// i Int32, l Int64, f Single, s String, n Int32 for a JSON integer else Single, v2/v3 2/3 Singles,
	// [i]/[f] Int32 count then the values, {a,b,..} Int32 count then each element's fields.
	public class TableFiles
	{
		// Table.Password in src/Table.cs, as it stands.
		public const string Password = "TABLE_PASSWORD_PLACEHOLDER";

		private readonly Dictionary<string, JObject> _tables = new Dictionary<string, JObject>();

		public TableFiles(string folder)
		{
			foreach (string path in Directory.GetFiles(folder, "*.json"))
				_tables[Path.GetFileNameWithoutExtension(path)] = JObject.Parse(File.ReadAllText(path));
		}

		public IEnumerable<string> Types { get { return _tables.Keys.OrderBy(k => k); } }

		// Rows of a table as JSON arrays (field values in ReadBinary order).
		public JArray Rows(string type)
		{
			JObject table;
			return _tables.TryGetValue(type, out table) ? (JArray)table["rows"] : new JArray();
		}

		// Gacha pools of tables/Shop.json by pool number.
		public JObject Pools
		{
			get { return (JObject)_tables["Shop"]["pools"]; }
		}

		public JArray Row(string type, long index)
		{
			return Rows(type).Cast<JArray>().FirstOrDefault(r => (long)r[0] == index);
		}

		// "String" -> "StringTable_en.bytes", "Stage" -> "StageTable.bytes", as Table.CreateFromAssetBundlePath asks.
		public static string FileName(string type, string lang)
		{
			return type + "Table" + (type == "String" || type == "Scenario" ? "_" + lang : string.Empty) + ".bytes";
		}

		public IEnumerable<string> FileNames(string lang)
		{
			return Types.Where(t => t != "Shop").Select(t => FileName(t, lang));
		}

		public string Version(string type)
		{
			byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(_tables[type].ToString()));
			return Convert.ToHexString(hash, 0, 4).ToLowerInvariant();
		}

		// The file for a name FileNames gives, or null. The language suffix only picks the file name;
		// the rows are those of tables/<Type>.json.
		public byte[] ReadFile(string fileName)
		{
			string name = Path.GetFileNameWithoutExtension(fileName);
			int cut = name.IndexOf("Table", StringComparison.Ordinal);
			if (cut <= 0 || !fileName.EndsWith(".bytes") || !_tables.ContainsKey(name.Substring(0, cut)))
				return null;
			return Write(name.Substring(0, cut));
		}

		public byte[] Write(string type)
		{
			JObject table = _tables[type];
			string[] layout = Tokens(((string)table["layout"]).Split(' ', StringSplitOptions.RemoveEmptyEntries));
			JArray rows = (JArray)table["rows"];
			using (MemoryStream stream = new MemoryStream())
			using (BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8))
			{
				writer.Write(rows.Count);
				foreach (JArray row in rows)
					WriteFields(writer, layout, row, type);
				writer.Flush();
				return RALRAREX.CryptoUtil.EncryptBinary(Password, stream.ToArray());
			}
		}

		// Joins "{a," "b}" pieces back if a group was written with spaces.
		private static string[] Tokens(string[] parts)
		{
			List<string> tokens = new List<string>();
			foreach (string part in parts)
			{
				if (tokens.Count > 0 && tokens[tokens.Count - 1].Count(c => c == '{') > tokens[tokens.Count - 1].Count(c => c == '}'))
					tokens[tokens.Count - 1] += part;
				else
					tokens.Add(part);
			}
			return tokens.ToArray();
		}

		private static void WriteFields(BinaryWriter writer, string[] layout, JArray row, string type)
		{
			if (row.Count != layout.Length)
				throw new InvalidDataException(string.Format("{0}: row {1} has {2} values for {3} fields", type, row[0], row.Count, layout.Length));
			for (int i = 0; i < layout.Length; ++i)
				WriteField(writer, layout[i], row[i], type);
		}

		private static void WriteField(BinaryWriter writer, string token, JToken value, string type)
		{
			switch (token)
			{
				case "i": writer.Write((int)value); return;
				case "l": writer.Write((long)value); return;
				case "f": writer.Write((float)value); return;
				case "s": writer.Write((string)value ?? string.Empty); return;
				case "n":
					if (value.Type == JTokenType.Integer)
						writer.Write((int)value);
					else
						writer.Write((float)value);
					return;
				case "v2":
				case "v3":
					if (((JArray)value).Count != (token == "v2" ? 2 : 3))
						throw new InvalidDataException(type + ": bad " + token + " " + value);
					foreach (JToken v in value)
						writer.Write((float)v);
					return;
				case "[i]":
				case "[f]":
					writer.Write(((JArray)value).Count);
					foreach (JToken v in value)
						WriteField(writer, token.Substring(1, 1), v, type);
					return;
			}
			if (token.StartsWith("{") && token.EndsWith("}"))
			{
				string[] inner = token.Substring(1, token.Length - 2).Split(',', StringSplitOptions.RemoveEmptyEntries);
				writer.Write(((JArray)value).Count);
				foreach (JArray element in value)
					WriteFields(writer, inner, element, type);
				return;
			}
			throw new InvalidDataException(type + ": unknown layout token " + token);
		}
	}
}
