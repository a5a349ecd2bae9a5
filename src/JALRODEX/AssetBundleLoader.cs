using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// Loads the game's downloadable assets by name and changes scenes. Units, effects, weapons,
	/// sprites and sounds are looked up in Resources under Bundles/<kind>/<name>; where that art is
	/// missing, a blank stand-in of the same name is given instead (sounds: none). The table files
	/// come from NetworkURLHolder.AssetBundleURL into persistentDataPath/tables. Made on first use
	/// and kept across scenes.
	/// </summary>
	public class AssetBundleLoader : MonoBehaviour
	{
		private const string UnitPath = "Bundles/Units/";
		private const string EffectPath = "Bundles/Effects/";
		private const string WeaponPath = "Bundles/Weapons/";
		private const string SpritePath = "Bundles/Sprites/";
		private const string SoundPath = "Bundles/Sounds/";

		private static AssetBundleLoader _instance;

		// Loaded prefabs by path, blank stand-ins included, until ReleaseAll.
		private Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();
		private HashSet<AtlasGroup> _atlasGroups = new HashSet<AtlasGroup>();

		public static AssetBundleLoader Instance
		{
			get
			{
				if (_instance == null)
				{
					new GameObject("AssetBundleLoader").AddComponent<AssetBundleLoader>();
				}

				return _instance;
			}
		}

		void Awake()
		{
			_instance = this;
			DontDestroyOnLoad(gameObject);
		}

		void OnDestroy()
		{
			if (_instance == this)
			{
				_instance = null;
			}
		}

		public void LoadLevel(string levelName)
		{
			Application.LoadLevel(levelName);
		}

		public GameObject LoadUnit(string name)
		{
			return LoadPrefab(UnitPath, name);
		}

		public GameObject LoadEffect(string name)
		{
			return LoadPrefab(EffectPath, name);
		}

		public GameObject LoadWeapon(string name)
		{
			return LoadPrefab(WeaponPath, name);
		}

		public Sprite LoadSprite(string name)
		{
			return AppHelper.LoadSprite(SpritePath, name);
		}

		public AudioClip LoadSound(string name)
		{
			return Resources.Load<AudioClip>(SoundPath + name);
		}

		public void LoadLocalAtlasWithGroup(AtlasGroup group)
		{
			_atlasGroups.Add(group);
		}

		public void UnloadLocalAtlasWithGroup(AtlasGroup group)
		{
			_atlasGroups.Remove(group);
		}

		/// <summary>
		/// Drops every loaded prefab; objects made from them stay.
		/// </summary>
		public void ReleaseAll()
		{
			foreach (GameObject prefab in _prefabs.Values)
			{
				if (prefab != null && prefab.transform.parent == transform)
				{
					Destroy(prefab);
				}
			}
			_prefabs.Clear();
		}

		/// <summary>
		/// Back to the state of a fresh start (the game restarts from its first scene).
		/// </summary>
		public void Reset()
		{
			StopAllCoroutines();
			ReleaseAll();
			_atlasGroups.Clear();
		}

		/// <summary>
		/// Downloads the table files the asset server lists (the download screen shows the file
		/// count and each file), loads them (the screen's second stage), then calls onCompleted.
		/// </summary>
		public void DownloadTables(Action onCompleted)
		{
			StartCoroutine(DownloadTablesRoutine(onCompleted));
		}

		private IEnumerator DownloadTablesRoutine(Action onCompleted)
		{
			UIAssetbundleDownload screen = FindObjectOfType<UIAssetbundleDownload>();
			string baseURL = NetworkURLHolder.AssetBundleURL.TrimEnd('/') + "/tables";

			WWW list = new WWW(baseURL);
			yield return list;
			if (!string.IsNullOrEmpty(list.error))
			{
				AppHelper.Quit("Failed: table list " + baseURL + ": " + list.error);
				yield break;
			}

			string[] files = JsonConvert.DeserializeObject<string[]>(list.text);
			string folder = Path.Combine(Application.persistentDataPath, "tables");
			Directory.CreateDirectory(folder);

			if (screen != null)
			{
				screen.SetDownloadState(UIAssetbundleDownload.DownloadState.DownloadFile);
			}
			for (int i = 0; i < files.Length; ++i)
			{
				if (screen != null)
				{
					screen.SetMainProgressGage(i, files.Length);
					screen.SetSubProgressGage(0f);
				}

				WWW file = new WWW(baseURL + "/" + WWW.EscapeURL(files[i]));
				yield return file;
				if (!string.IsNullOrEmpty(file.error))
				{
					AppHelper.Quit("Failed: table file " + files[i] + ": " + file.error);
					yield break;
				}

				File.WriteAllBytes(Path.Combine(folder, Path.GetFileName(files[i])), file.bytes);
				if (screen != null)
				{
					screen.SetSubProgressGage(1f);
				}
			}

			if (screen != null)
			{
				screen.SetDownloadState(UIAssetbundleDownload.DownloadState.Decompression);
			}
			Tables.Instance.InitializeAdapter();
			if (!Tables.Instance.Initialize())
			{
				AppHelper.Quit("Failed: Tables.Instance.Initialize()");
				yield break;
			}
			if (screen != null)
			{
				screen.SetMainProgressGage(files.Length, files.Length);
			}

			onCompleted();
		}

		/// <summary>
		/// The prefab at folder + name, or a blank object of that name kept under this loader.
		/// </summary>
		private GameObject LoadPrefab(string folder, string name)
		{
			GameObject prefab;
			if (_prefabs.TryGetValue(folder + name, out prefab) && prefab != null)
			{
				return prefab;
			}

			prefab = Resources.Load<GameObject>(folder + name);
			if (prefab == null)
			{
				prefab = new GameObject(name);
				prefab.transform.SetParent(transform, false);
			}

			_prefabs[folder + name] = prefab;
			return prefab;
		}
	}
}
