using UnityEngine;

/// <summary>
/// Base for pooled components. The owning pool's return callback is stored here and must be invoked
/// when the object is done.
/// </summary>
public class PoolObject<T> : MonoBehaviour, IPoolObject<T> 
{
    // 다른 오브젝트에서 재활용하기 위한 OnPoolObjectReturnDelegater에 내 자신을 소환함. 
    // 일정 시간 또는 전투 종료 후 풀의 객체를 다시 사용하게 됨. 

    // 기본적으로 상속 받아 객체를 생성하여 재활용하는 방식. 

    protected Transform _transform; 

    public Transform Transform
    {
        get
        {
            return _transform; 
        }
    }

    public OnPoolObjectReturnDelegate<T> OnPoolObjectReturn;

    public virtual bool InitPoolObject(OnPoolObjectReturnDelegate<T> onPoolObjectReturnCallback, object data)
    {
        OnPoolObjectReturn = onPoolObjectReturnCallback; 
        _transform = GetComponent<Transform>();
         

        return true; 
    }
}
