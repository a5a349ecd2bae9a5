/*
 * Pooled floating damage number: InitPoolObject readies the text mesh and its animation, Show sets
 * the text, font and position and starts the animation, and on completion the object hands itself
 * back to the pool and hides; LateUpdate turns it toward the camera.
 */
using UnityEngine;

namespace JALRODEX
{
	public class Damage : PoolObject<Damage>
	{
		[SerializeField]
		private TextMeshTransformer	_textMesh;

		[SerializeField]
		private Font[] _fonts;

		[SerializeField]
		private Font _criticalFont;


		private Transform			_camera;


		#region [Unity]

		/// <summary>
		/// Shared by all instances; InitPoolObject registers it under key 0, the same key that Show
		/// starts.
		/// </summary>
		private static TextMeshTransformInfo[] AnimationInfo = new TextMeshTransformInfo[]
		{
			new TextMeshTransformInfo(0, ImageTransformType.Translate, Vector3.zero, 0),
			new TextMeshTransformInfo(0, ImageTransformType.Size, new Vector2(0.7f, 0.7f), 0),
			new TextMeshTransformInfo(0, ImageTransformType.Size, new Vector2(2f, 2f), 5),
			new TextMeshTransformInfo(5, ImageTransformType.Size, new Vector2(1.5f, 1.5f), 5),
			new TextMeshTransformInfo(0, ImageTransformType.Translate, new Vector3(0, 1.3F, 0), 10)
		};

		void LateUpdate()
		{
			_transform.rotation = Quaternion.LookRotation(_camera.forward);
		}

		#endregion

		
		
		#region [Private]
		
		private void OnCompleted()
		{
			// The pool is told before the object is deactivated.
			if (OnPoolObjectReturn != null)
				OnPoolObjectReturn(this);

			gameObject.SetActive(false);
		}

		#endregion
		
		
		
		#region [Public]

		public override bool InitPoolObject(OnPoolObjectReturnDelegate<Damage> onPoolObjectReturnCallback, object data)
		{
			if(base.InitPoolObject(onPoolObjectReturnCallback, data) == false) return false;
			

			if(_textMesh.Initialize() == false) return false;

			_textMesh.AddTransformInfo(0, AnimationInfo);

			_textMesh.OnCompletedCallback = OnCompleted;

			_textMesh.Renderer.sortingOrder = 10;

			// Without a camera tagged as main, the follow camera's transform is used instead.
			_camera = (Camera.main == null) ? OffsetFollowCamera.Instance.Transform : Camera.main.transform;

			return true;
		}

		public void Show(int damage, bool bCritical, Vector3 position, CharType charType)
		{
			_transform.position = position;

			if (bCritical)
			{
				_textMesh.Text = "CRI" + damage.ToString();
				_textMesh.Font = _criticalFont;
			}
			else
			{
				_textMesh.Text = damage.ToString();

				int nCharType = (int)charType;
				// _fonts is indexed by CharType's integer value, so it needs an entry for each
				// value shown; critical hits ignore charType.
				_textMesh.Font = _fonts[nCharType];
			}
			_textMesh.StartTransform(0);
			
			gameObject.SetActive(true);
		}

		#endregion
	}
}
