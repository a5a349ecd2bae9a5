/*
 * Keeps a pool of touch effects. Start creates _maxCache copies of the prefab under this
 * RectTransform, hooks each one's completion callback, and sets OnTouchBegan as TouchHelper's
 * touch callback. Each touch takes the first pooled effect, moves it to the touch position,
 * activates it, and removes it from the list. When an effect finishes, OnCompleted adds it back at
 * the end. Touches that arrive while every effect is busy show nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UITouchEffects : MonoBehaviour
    {
        [SerializeField]
        private GameObject  _prefab = null;
        private List<UITouchEffect> _pool = null;
        [SerializeField]
        private int  _maxCache = 10;

        void Start()
        {
            RectTransform _rectTransform = GetComponent<RectTransform>();

            _pool = new List<UITouchEffect>(_maxCache);
            if (_pool == null)
            {
                AppHelper.Quit("Failed: _pool = new List<UITouchEffect>(" + _maxCache + ")");
                return;
            }

            for(int i = 0; i < _maxCache; i++)
            {
                GameObject go = Instantiate(_prefab) as GameObject;
                if (go == null)
                {
                    AppHelper.Quit("Failed: go = Instantiate(" + _prefab.name + ") as GameObject");
                    return;
                }

                UITouchEffect effect = go.GetComponent<UITouchEffect>();
                if (effect == null)
                {
                    AppHelper.Quit("Failed: effect = go.GetComponent<UITouchEffect>()");
                    return;
                }

                effect.Initialize();

                // SetParent keeps world scale by default, so the local scale is reset to one after
                // parenting.
                effect.Transform.SetParent(_rectTransform);
                effect.Transform.localScale = Vector3.one;

                // Completion routes back to OnCompleted, which returns the effect to the pool.
                effect.OnCompletedCallback = new OnSimpleMessageDelegate(OnCompleted);
                _pool.Add(effect);
            }

            TouchHelper.Instance.OnTouchBeganCallback = OnTouchBegan;
        }

        void OnDestroy()
        {
            // Clears the touch callback so TouchHelper no longer calls into this destroyed object.
            TouchHelper.Instance.OnTouchBeganCallback = null;

            if (_pool != null)
            {
                _pool.Clear();
                _pool = null;
            }
        }

        private void OnTouchBegan(Vector2 position)
        {
            // With an empty pool the touch is ignored, not queued.
            if (_pool.Count > 0)
            {
                UITouchEffect effect = _pool[0];
                effect.Transform.position = position;
                effect.gameObject.SetActive(true);
                _pool.RemoveAt(0);
            }
        }

        private void OnCompleted(object sender)
        {
            // The sender is cast back to UITouchEffect and appended, so effects are reused roughly
            // in the order they finish.
            _pool.Add(sender as UITouchEffect);
        }
    }
}
