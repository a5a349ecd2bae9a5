/*
 * Pools inactive copies of prefabs, loaded from asset bundles or Resources and keyed by name, or
 * by index and name for enemies. Load and LoadEnemy top each entry up to a requested count. Every
 * new instance gets OnPoolObjectReturn and joins the shared _pool list, while _counter records how
 * many were created per entry and _totalLeftCount keeps the running total. Get, GetRandomly and
 * GetWithPredicate pick an entry or an object for use. Awake must run first, because it creates
 * the lists.
 */
using UnityEngine;
using System.Collections.Generic;
using JALRODEX;

public partial class ObjectPoolHelper<T> : MonoBehaviour where T : Component, IPoolObject<T>
{
    // 일정 Count를 가진 Projectile, ParticleHelper, unit등을 생성하기 위한 방법. 

    public enum CreatePoolTarget
    {
        Unit = 0,
        Effect = 1,
        DamageFont = 2,
    }
    /// <summary>
    /// One record per loaded entry. Name identifies the prefab, Index separates enemy entries that
    /// share a name (it stays 0 for entries from Load), and Count is how many instances were
    /// created for the entry.
    /// </summary>
    protected class Counter
    {
        public string Name;
        public int Index;
        public int Count;
    }

    [SerializeField]
    protected bool _notChangeParent = false;
    protected List<Counter> _counter = null; 
    protected List<T> _pool = null; 

    protected List<string> _randomSelector; 
    protected Transform _transform;
    /// <summary>
    /// Set to each instance as it is pooled, so after a load it holds the last one created. A load
    /// that adds nothing leaves it unchanged.
    /// </summary>
    protected T _lateAdded;
    protected int _totalLeftCount = 0;

    #region PROPERTIES
    // No Matter what, if there are no reference, isThereAnything has false.
    // 참조가 없더라도 단지 풀의 활성화 여부만 체크. 

    public bool IsThereAnything
    {
        get
        {
            return 0 < _totalLeftCount; 
        }
    }

    // 총 유닛 수. ( Kill Same.)
    public int TotalLeftCount
    {
        get
        {
            return _totalLeftCount; 
        }
    }

    // 후기 추가된 유닛 가지고 오기.
    // always Return Last Added.
    public T LateAdded
    {
        get
        {
            return _lateAdded; 
        }
    }

    public int NumberOfContents
    {
        get
        {
            // Counts entries, not instances: loading one name with maxCount 10 adds 1 here.
            return _counter.Count; 
        }
    }
    #endregion PROPERTIES

    protected void Awake()
    {
        // Creates the lists that every other member uses, so calling those members before Awake
        // hits null.
        _transform = GetComponent<Transform>();
        _counter = new List<Counter>();
        if (null == _counter)
        {
            AppHelper.Quit("Failed: _counter = new List<Counter>()");
            return;
        }

        _pool = new List<T>();
        if (null == _pool)
        {
            AppHelper.Quit("Failed: _pool = new List<"+typeof(T).Name+">()");
            return; 
        }

        _randomSelector = new List<string>();
        if (null == _randomSelector)
        {
            AppHelper.Quit("Failed: _randomSelector = new List<string>()");
            return;
        }
    }

    protected void OnDestroy()
    {
        if (null != _pool)
        {
            for (int i = 0; i < _pool.Count; ++i)
                _pool[i] = null; 
            _pool.Clear();
            _pool = null; 
        }



        if (null != _counter)
        {
            _counter.Clear();
            _counter = null; 
        }

        if (null != _randomSelector)
        {
            _randomSelector.Clear();
            _randomSelector = null; 
        }
    }

    private Counter GetCounter(string name)
    {
        // Matches on name alone and returns the first hit in list order, so it also finds entries
        // created by LoadEnemy.
        for (int i = 0; i < _counter.Count; ++i)
        {
            if (_counter[i].Name == name)
                return _counter[i];
        }

        return null; 
    }

    private Counter GetCounterWithIndex(int index, string name)
    {
        for (int i = 0; i < _counter.Count; ++i)
        {
            if (_counter[i].Name == name && _counter[i].Index == index)
                return _counter[i];
        }

        return null;
    }



    public bool Contains(string name)
    {
        Counter counter = GetCounter(name);
        return null != counter;
    }

    // 일정량을 로드, maxCount -n 개를 추가한다. 
    // 1. 유닛 로딩.. ( Load Unit )
    // 2. 파티클 로딩.. ( Load Particle )

    public bool Load(CreatePoolTarget bundleTarget, string name, int maxCount, object data)
    {
        int countOfLoaded = 0;

        // Tops the entry up rather than adding maxCount more. For example, an existing Count of 3
        // with maxCount 5 instantiates 2 copies, sets Count to 5 and raises _totalLeftCount by 2.
        // A maxCount of 3 or less adds nothing and never removes instances.
        Counter counter = GetCounter(name);
        if (null == counter)
        {
            counter = new Counter();
            counter.Name = name;
            counter.Count = 0;
            _counter.Add(counter);
        }
        else
        {
            countOfLoaded = counter.Count;
        }

        if (countOfLoaded < maxCount)
        {
            GameObject loadObject = null;
            loadObject = GetLoadObject(bundleTarget, name);

            if (null == loadObject)
                return false;

            int newCount = maxCount - countOfLoaded;
            for (int i = 0; i < newCount; ++i)
            {
                GameObject instance = Instantiate(loadObject) as GameObject;
                if (null == instance)
                    return false;

                instance.name = name;
                // Each instance is parented under the pool and deactivated, so it sits hidden
                // until it is taken.
                instance.transform.parent = _transform;
                instance.SetActive(false); 

                T poolObject = instance.GetComponent<T>();
                if (null == (object)poolObject)
                    return false;

                // Hands each instance the pool's return callback and the caller's data. A false
                // result stops the load, which returns false.
                if (false == poolObject.InitPoolObject(OnPoolObjectReturn, data))
                    return false;

                _pool.Add(poolObject);
                _lateAdded = poolObject; 
            }

            counter.Count = maxCount;
            _totalLeftCount += newCount;
        }

        return true;
    }

    public bool LoadEnemy(CreatePoolTarget bundleTarget, int index, string name, int maxCount, object data)
    {
        int countOfLoaded = 0;

        // Keyed by index and name together, so the same prefab can keep separate counts under
        // different indices.
        Counter counter = GetCounterWithIndex(index, name);
        if (null == counter)
        {
            counter = new Counter();
            counter.Index = index;
            counter.Name = name;
            counter.Count = 0;
            _counter.Add(counter);
        }
        else
        {
            countOfLoaded = counter.Count;
        }

        if (countOfLoaded < maxCount)
        {
            GameObject loadObject = null;
            loadObject = GetLoadObject(bundleTarget, name);

            if (null == loadObject)
                return false;

            int newCount = maxCount - countOfLoaded;
            for (int i = 0; i < newCount; ++i)
            {
                GameObject instance = Instantiate(loadObject) as GameObject;
                if (null == instance)
                    return false;

                instance.name = name;
                instance.transform.parent = _transform;
                instance.SetActive(false);

                T poolObject = instance.GetComponent<T>();
                if (null == (object)poolObject)
                    return false;

                if (false == poolObject.InitPoolObject(OnPoolObjectReturn, data))
                    return false;

                _pool.Add(poolObject);
                _lateAdded = poolObject;
            }

            counter.Count = maxCount;
            _totalLeftCount += newCount;
        }

        return true;
    }

    public bool Load(CreatePoolTarget bundleTarget, string name, int maxCount)
    {
        return Load(bundleTarget, name, maxCount, null);
    }

    GameObject GetLoadObject(CreatePoolTarget target, string name)
    {
        GameObject loadObject = null;
        switch (target)
        {
            case CreatePoolTarget.Unit:
                {
                    loadObject = AssetBundleLoader.Instance.LoadUnit(name);
                }
                break;
            
            case CreatePoolTarget.Effect:
                {
                    loadObject = AssetBundleLoader.Instance.LoadEffect(name);
                }

                break;

            case CreatePoolTarget.DamageFont:
                {
                    // DamageFont prefabs come from Resources, not from the bundle loader. An
                    // unmatched target leaves loadObject null, and the load then fails.
                    loadObject = Resources.Load("Prefabs/UIs/" + name) as GameObject; 
                }
                break; 
        }

        return loadObject;
    }

    public T GetRandomly()
    {
        
        _randomSelector.Clear();

        // 풀에 나와 있는 객체들의 숫자를 체크 
        for (int i = 0; i < _counter.Count; ++i)
        {
            // Entries with Count 0, such as one created by a load that stopped early, are skipped.
            // A name stored under several LoadEnemy indices is added once per entry, which raises
            // its chance of being picked.
            if(0<_counter[i].Count)
            _randomSelector.Add(_counter[i].Name); 
        }

        if (0 == _randomSelector.Count)
        {
            return null;
        }


        // The integer Random.Range excludes its upper bound. With entries A (3), B (0) and C (2),
        // the list is [A, C] and the index is 0 or 1.
        int random = Random.Range(0, _randomSelector.Count);

        return Get(_randomSelector[random]);
    }

    public T Get(int index)
    {
        int counter = 0;
        // Equivalent to a bounds-checked _counter[index]: an index below 0, or at or above
        // NumberOfContents, returns null.
        for (counter = 0; counter < _counter.Count; ++counter)
        {
            if (counter == index)
            {
                return Get(_counter[counter].Name);
            }
        }

        return null;
    }

    public T GetWithPredicate(System.Predicate<T> match)
    {
        // When nothing matches, Find gives null and IndexOf gives -1, and UseAt is skipped.
        T poolObject = _pool.Find(match);
        int index = _pool.IndexOf(poolObject);

        if (null != (object)poolObject)
        {
            UseAt(poolObject, index); 
        }


        return poolObject; 
    }

    
}
