/*
 * A two-level dictionary: each K1 maps to an inner Dictionary keyed by K2. The setter and Add
 * create inner dictionaries on demand and overwrite existing pairs without throwing. The getter
 * throws ArgumentOutOfRangeException when either key is missing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class MultiKeyDictionary<K1, K2, V> : Dictionary<K1, Dictionary<K2, V>> {
    public V this[K1 key1, K2 key2]{
		get {
	        if (!ContainsKey(key1) || !this[key1].ContainsKey(key2))
	            throw new ArgumentOutOfRangeException();
	 
	        return base[key1][key2];
	    }
		set {
			if(!ContainsKey(key1))
				this[key1] = new Dictionary<K2, V>();

			this[key1][key2] = value;
		}
    }

    public void Add(K1 key1, K2 key2, V value) {
        if (!ContainsKey(key1))
            this[key1] = new Dictionary<K2, V>();
 
        this[key1][key2] = value;
    }
 
    public bool ContainsKey(K1 key1, K2 key2) {
        return base.ContainsKey(key1) && this[key1].ContainsKey(key2);
    }

    /// <summary>
    /// Hides the base Values and flattens every inner dictionary's values into one sequence; empty
    /// inner dictionaries add nothing.
    /// </summary>
    public new IEnumerable<V> Values {
        get {
            return base.Values.SelectMany(
                baseDict => baseDict.Keys,
                (baseDict, baseKey) => baseDict[baseKey]
            );
        }
    }
}
