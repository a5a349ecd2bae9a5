using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// One lobby tutorial step as its TRTutorial row draws it: the hole in the blocking cover, the
	/// arrow, the description box and its texts, the next text, the skip button and the select effect.
	/// </summary>
	public class TutorialInfo : TutorialCommon
	{
		public int TutorialGroup;
		public int[] HoleType;
		public Vector2[] HoleMin;
		public Vector2[] HoleMax;
		public Vector2[] ArrowStartPos;
		public Vector2[] ArrowEndPos;
		public Vector2[] DescBoxMin;
		public Vector2[] DescBoxMax;
		public int[] Desc;
		public Vector2 DescNextPos;
		public int Skip;
		public Vector2 SelectEffectPos;

		public TutorialInfo(TRTutorial row)
		{
			TutorialGroup = row.TutorialGroup;
			HoleType = row.HoleType;
			HoleMin = (Vector2[])row.HoleMin.Clone();
			HoleMax = (Vector2[])row.HoleMax.Clone();
			ArrowStartPos = row.ArrowStartPos;
			ArrowEndPos = row.ArrowEndPos;
			DescBoxMin = row.DescBoxMin;
			DescBoxMax = row.DescBoxMax;
			Desc = row.Desc;
			DescNextPos = row.DescNextPos;
			Skip = row.Skip;
			SelectEffectPos = row.SelectEffectPos;
		}
	}
}
