using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Loops a sprite list on an Image, restarting each time the object is enabled.
/// </summary>
public class UIAnimation : MonoBehaviour
{
	public Image OriginalImage; 
	//1프레임 동안 대기해야 하는 시간 
	// 1.0에 가까울 수록 시간이 오래걸리고 0.0에 가까울 수록 시간이 적게 걸림 
	public float DelayTime;
	private int AnimationLength;

	private WaitForSeconds _spriteAnimationWait;

	public List<Sprite> AnimationImage = new List<Sprite>();

	public bool isRepeat = true;

	void OnEnable()
	{
		// A fresh enumerator is passed here, so this call does not stop the routine that is
		// already running.
		StopCoroutine(SpriteAnimation());

		// The stop point is Count and the index wraps when it reaches it, so every sprite
		// in the list is shown.
		AnimationLength = AnimationImage.Count;
		_spriteAnimationWait = new WaitForSeconds(DelayTime);
		StartCoroutine(SpriteAnimation());
	}

	IEnumerator SpriteAnimation()
    {
		int _animationIndex = 0;
        
		while (true)
        {
            OriginalImage.sprite = AnimationImage[_animationIndex];

			_animationIndex++;

			if (_animationIndex >= AnimationLength)
            {
                if (isRepeat)
                {
                    _animationIndex = 0;
                }
                else
                {
                    break;
                }
            }

			yield return _spriteAnimationWait;
		}
    }	
}
