using UnityEngine;

/// <summary>
/// A component an ObjectPoolHelper keeps: it is handed the pool's return callback once, and calls it
/// when it is done.
/// </summary>
public interface IPoolObject<T>
{
	Transform Transform { get; }

	bool InitPoolObject(OnPoolObjectReturnDelegate<T> onPoolObjectReturnCallback, object data);
}
