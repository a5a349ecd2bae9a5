using UnityEngine;

/// <summary>
/// Loading and parenting helpers shared by the whole game. Prefabs are loaded from Resources by a
/// Bundles folder and a name (Bundles.Popup + "CommonPopup" gives "Prefabs/UIs/Popup/CommonPopup").
/// </summary>
public static class AppHelper
{
	public static Object LoadResource(string bundle, string name)
	{
		Object resource = Resources.Load(bundle + name);
		if (resource == null)
		{
			Debug.LogWarning("Could not load resource: " + bundle + name);
		}

		return resource;
	}

	/// <summary>
	/// The prefab at bundle + name as a GameObject; null when it is missing.
	/// </summary>
	public static GameObject LoadResourceToGameObject(string bundle, string name)
	{
		return LoadResource(bundle, name) as GameObject;
	}

	/// <summary>
	/// The sprite at bundle + name; where the art is missing, a blank sprite of that name stands in.
	/// </summary>
	public static Sprite LoadSprite(string bundle, string name)
	{
		Sprite sprite = Resources.Load<Sprite>(bundle + name);
		if (sprite == null)
		{
			Texture2D texture = new Texture2D(2, 2);
			texture.name = name;
			sprite = Sprite.Create(texture, new Rect(0f, 0f, 2f, 2f), new Vector2(0.5f, 0.5f));
		}

		return sprite;
	}

	/// <summary>
	/// Instantiates the prefab at folder + name as a scene root named name; null when it is missing.
	/// </summary>
	public static GameObject CreateFromResources(string folder, string name)
	{
		GameObject prefab = LoadResourceToGameObject(folder, name);
		if (prefab == null)
		{
			return null;
		}

		GameObject go = Object.Instantiate(prefab) as GameObject;
		go.name = name;
		return go;
	}

	/// <summary>
	/// Instantiates prefab under parent and resets its local transform, so it sits at the parent's
	/// origin with the parent's layer.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		go.name = prefab.name;
		AttachAsChild(parent, go);
		return go;
	}

	/// <summary>
	/// A new empty object named name under parent.
	/// </summary>
	public static GameObject AddChild(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		AttachAsChild(parent, go);
		return go;
	}

	/// <summary>
	/// AddChild for UI prefabs: the RectTransform keeps the prefab's anchors and size.
	/// </summary>
	public static GameObject AddUIChild(GameObject parent, GameObject prefab)
	{
		return AddChild(parent, prefab);
	}

	/// <summary>
	/// A new empty UI object (with a RectTransform) under parent.
	/// </summary>
	public static GameObject AddUIChild(GameObject parent)
	{
		GameObject go = new GameObject("GameObject", typeof(RectTransform));
		AttachAsChild(parent, go);
		return go;
	}

	/// <summary>
	/// The first object named name in go's hierarchy (go itself included), searched depth first;
	/// null when there is none.
	/// </summary>
	public static GameObject FindChild(GameObject go, string name)
	{
		if (go.name == name)
		{
			return go;
		}

		Transform transform = go.transform;
		for (int i = 0; i < transform.childCount; ++i)
		{
			GameObject found = FindChild(transform.GetChild(i).gameObject, name);
			if (found != null)
			{
				return found;
			}
		}

		return null;
	}

	public static void ChangeLayersRecursively(Transform transform, string layerName)
	{
		int layer = LayerMask.NameToLayer(layerName);
		transform.gameObject.layer = layer;
		for (int i = 0; i < transform.childCount; ++i)
		{
			ChangeLayersRecursively(transform.GetChild(i), layerName);
		}
	}

	public static void Quit()
	{
		Application.Quit();
	}

	/// <summary>
	/// Logs why the game stops, then quits.
	/// </summary>
	public static void Quit(string message)
	{
		Debug.LogError(message);
		Application.Quit();
	}

	private static void AttachAsChild(GameObject parent, GameObject go)
	{
		Transform transform = go.transform;
		if (parent != null)
		{
			transform.SetParent(parent.transform, false);
			go.layer = parent.layer;
		}

		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		transform.localScale = Vector3.one;
	}
}
