/*
 * Builds a fixed set of objects up front, hands them out with Get and takes them back with Return.
 * Initialize must run before Get or Return, because they use the list it creates.
 */
using System.Collections.Generic;

public class PoolHelper<T> where T : class, new()
{
	private List<T> _pool;
	public List<T> Pool { get { return _pool; } }

	#region Public
	public bool Initialize(int maxObject)
	{
		_pool = new List<T>(maxObject);
		if (_pool == null)
		{
			return false;
		}

		for (int i = 0; i < maxObject; ++i)
		{
			T malloced = new T();
			if (malloced == null)
			{
				return false;
			}

			_pool.Add(malloced);
		}

		return true;
	}

	public T Get()
	{
		if (_pool.Count == 0)
		{
			return null;
		}

		// Objects leave from the front and come back at the end, so they are handed out again in
		// the order they were returned.
		T obj = _pool[0];
		_pool.RemoveAt(0);

		return obj;
	}

	public void Return(T obj)
	{
		_pool.Add(obj);
	}

	public void OnDestroy()
	{
		if (_pool != null)
		{
			_pool.Clear();
			_pool = null;
		}
	}
	#endregion
}
