using UnityEngine;

/// <summary>
/// Taking objects out of the pool and taking them back. Count and _totalLeftCount count the
/// objects waiting in the pool.
/// </summary>
public partial class ObjectPoolHelper<T>
{
	/// <summary>
	/// A waiting object loaded under name, taken out of the pool (still inactive); null when none
	/// waits.
	/// </summary>
	public T Get(string name)
	{
		for (int i = 0; i < _pool.Count; ++i)
		{
			if (_pool[i] != null && _pool[i].name == name)
			{
				T poolObject = _pool[i];
				UseAt(poolObject, i);
				return poolObject;
			}
		}

		return null;
	}

	/// <summary>
	/// Takes the object at index out of the pool.
	/// </summary>
	protected void UseAt(T poolObject, int index)
	{
		_pool.RemoveAt(index);

		Counter counter = GetCounter(poolObject.name);
		if (counter != null)
		{
			counter.Count--;
		}
		_totalLeftCount--;
	}

	/// <summary>
	/// A used object comes back to wait in the pool (under the pool's transform unless
	/// _notChangeParent).
	/// </summary>
	protected void OnPoolObjectReturn(T poolObject)
	{
		if (poolObject == null || _pool == null || _pool.Contains(poolObject))
		{
			return;
		}

		if (!_notChangeParent)
		{
			poolObject.Transform.parent = _transform;
		}

		_pool.Add(poolObject);

		Counter counter = GetCounter(poolObject.name);
		if (counter != null)
		{
			counter.Count++;
		}
		_totalLeftCount++;
	}
}
