using System.IO;

namespace JALRODEX
{
	/// <summary>
	/// Definition of an animation event: the clip of layer 1 played first (with its fade), then the
	/// clip of layer 0 (optional) once layer 1's fade has passed.
	/// </summary>
	public class SEDAnimation : SEDFoundation
	{
		private string _layer0Name = string.Empty;
		private float _layer0FadeLength;
		private string _layer1Name = string.Empty;
		private float _layer1FadeLength;
		private bool _bLooping;

		public string Layer0Name { get { return _layer0Name; } }
		public float Layer0FadeLength { get { return _layer0FadeLength; } }
		public string Layer1Name { get { return _layer1Name; } }
		public float Layer1FadeLength { get { return _layer1FadeLength; } }
		public bool IsLooping { get { return _bLooping; } }

		protected override string ClassName { get { return "SEDAnimation"; } }

		public override bool Read(TextReader reader)
		{
			return base.Read(reader)
				&& IOHelper.Read(reader, ClassName + "::_layer0Name", ref _layer0Name)
				&& IOHelper.Read(reader, ClassName + "::_layer0FadeLength", ref _layer0FadeLength)
				&& IOHelper.Read(reader, ClassName + "::_layer1Name", ref _layer1Name)
				&& IOHelper.Read(reader, ClassName + "::_layer1FadeLength", ref _layer1FadeLength)
				&& IOHelper.Read(reader, ClassName + "::_bLooping", ref _bLooping);
		}

		public override SEPFoundation CreatePlayer()
		{
			return new SEPAnimation(this);
		}
	}
}
