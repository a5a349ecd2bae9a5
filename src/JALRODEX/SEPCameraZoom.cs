using UnityEngine;
using System.IO;

namespace JALRODEX
{
	/// <summary>
	/// SEP camera zoom.
	/// </summary>
	public class SEPCameraZoom : SEPFoundation
	{
		#region CONSTANT
		/// <summary>
		/// The game-view camera preset that skill zooms switch to before applying their offsets.
		/// </summary>
		private const int BaseCameraIndex = 3;
		#endregion CONSTANT

		/// <summary>
		/// The _definition.
		/// </summary>
		private SEDCameraZoom _definition = null;
		private OffsetFollowCamera.CameraInfo[][] _informations = null;
		
		/// <summary>
		/// The _b move camera.
		/// </summary>
		private bool _bMoveCamera = false;
		
		/// <summary>
		/// The _user.
		/// </summary>
		private SkillUser _user;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="SEPCameraZoom"/> class.
		/// </summary>
		/// <param name='definition'>
		/// Definition.
		/// </param>
		public SEPCameraZoom(SEDCameraZoom definition)
			: base(definition)
		{
			_definition = definition;
			
			ReadCameraInfo();
		}
		
		/// <summary>
		/// Gets the definition.
		/// </summary>
		/// <value>
		/// The definition.
		/// </value>
		public SEDCameraZoom Definition
		{
			get	{ return _definition; }
		}

		/// <summary>
		/// 스킬 사용 시 카메라 줌 설정
		/// 
		/// Definition.IsReturn 이면 저장된 카메라 위치로 복귀, 아니면 Definition.IsUseSkill 에 따라 줌
		/// </summary>
		/// <param name='user'>
		/// User.
		/// </param>
		public override void PrepareDoing(SkillUser user)
		{
			_user = user;
			//이동가능한 준비상태로 전환
			_bMoveCamera = true;

			//자신이 사용한 스킬일 경우
			if(null != BattleManager.Instance && BattleManager.Instance.GetSelectedPlayer() == user)
			{
				//Return 유무
				Vector3 posOffset;
				Vector3 lookOffset;
				float fMoveSpeed = 0.0f;

				//리턴 가능한 카메라
				if(Definition.IsReturn)
				{
					int nCameraTypeIndex = PlayerPrefs.GetInt("CameraTypeIndex");
					// A return always uses camera type row 1, indexed by the saved CameraTypeIndex
					// preference, which reads as 0 when it was never saved.
					posOffset = _informations[1][nCameraTypeIndex].PositionOffset;
					lookOffset = _informations[1][nCameraTypeIndex].LookOffset;
					fMoveSpeed = Definition.Speed;
					BattleManager.Instance.SetCameraOffSet(posOffset , lookOffset, fMoveSpeed, Definition.IsImmediately);
				}//스킬 사용 시 카메라 줌
				else if(Definition.IsUseSkill)
				{
					//타겟 옵션만 사용한다면
					if(Definition.TargetingOpiton == SkillCameraType.AllSelectedTargets)
					{
						OffsetFollowCamera.Instance.ChangeCameraInfoToMode(OFCameraType.GameView, BaseCameraIndex, false, 10.0f, 10.0f);
					}
					//자신의 바운드에 기준
					else if(Definition.TargetingOpiton == SkillCameraType.SelfBounds)
					{
						Vector3 forward = user.Transform.forward;
						float range = user.SkillPlaying.Definition.Range;
						// How far the user faces world +Z. Facing +Z cuts the range by 80 percent
						// and facing away cuts it by 10 percent; the dot product is -1 only when
						// facing exactly away, and that case keeps the full range.
						float dot = Vector3.Dot(new Vector3(0.0f, 0.0f, 1.0f), user.Transform.forward);
						if (dot > 0.5f)
						{
							range -= user.SkillPlaying.Definition.Range * 0.8f;
						}
						else if (dot > 0.0f)
						{
							range -= user.SkillPlaying.Definition.Range * 0.5f;
						}
						else if (dot > -0.5f)
						{
							range -= user.SkillPlaying.Definition.Range * 0.3f;
						}
						else if (dot > -1.0f)
						{
							range -= user.SkillPlaying.Definition.Range * 0.1f;
						}

						OffsetFollowCamera.Instance.ChangeCameraInfoToMode(OFCameraType.GameView, BaseCameraIndex, false, 10.0f, 10.0f);

						// The camera shifts ahead along the facing by 70 percent of the adjusted
						// range, on top of the preset's current offsets.
						posOffset = user.Transform.forward.normalized * (range * 0.7f) + OffsetFollowCamera.Instance.GetPositionOffSet();
						lookOffset = user.Transform.forward.normalized * (range * 0.7f) + OffsetFollowCamera.Instance.GetLookOffset();
						fMoveSpeed = 7.0f;
						BattleManager.Instance.SetCameraOffSet(posOffset, lookOffset, fMoveSpeed, Definition.IsImmediately);
					}
					else if(Definition.TargetingOpiton == SkillCameraType.OneTarget)
					{
						if(user.SkillTargetPos != Vector3.zero)
						{
							Vector3 forward = user.Transform.forward;
							float range = (user.Transform.position - user.SkillTargetPos).magnitude;
							float dot = Vector3.Dot(new Vector3(0.0f, 0.0f, 1.0f), user.Transform.forward);
							// Facing mostly +Z makes the range zero, so the camera stays put;
							// facing mostly -Z doubles the range.
							if(dot > 0.75f)
							{
								range -= range;
								if(range < 0.0f)
								{
									range = 0.0f;
								}
							}
							else if( dot < -0.75f)
							{
								range += range;
							}


							OffsetFollowCamera.Instance.ChangeCameraInfoToMode(OFCameraType.GameView, BaseCameraIndex, false, 10.0f, 10.0f);

							posOffset = user.Transform.forward.normalized * (range * 0.7f) + OffsetFollowCamera.Instance.GetPositionOffSet();
							lookOffset = user.Transform.forward.normalized * (range * 0.7f) + OffsetFollowCamera.Instance.GetLookOffset();
							fMoveSpeed = 7.0f;
							BattleManager.Instance.SetCameraOffSet(posOffset, lookOffset, fMoveSpeed, Definition.IsImmediately);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Do the specified user.
		/// </summary>
		/// <param name='user'>
		/// User.
		/// </param>
		public override bool Do (SkillUser user)
		{			
			//다음 실행 된다고 인식
			return _bMoveCamera;
		}
		
		/// <summary>
		/// Reads the camera info.
		/// </summary>
		private void ReadCameraInfo()
		{
			//최초에 설정되어진 카메라 정보를 저장
			_informations = new OffsetFollowCamera.CameraInfo[5][];
			// Five camera types are loaded, one text asset each, named after the OFCameraType
			// values 0 to 4; a missing asset leaves its row null.
			if (null == _informations)
			{
				AppHelper.Quit("Failed: _informations = new CameraInfo[" + 5 + "][]");
				return;
			}

			for (int i = 0; i < _informations.Length; ++i)
			{
				StringReader	reader	= IOHelper.StringReaderFromTextAsset("CameraInformations/" + ((OFCameraType)i).ToString());
				if(null == reader) { continue; }
				
				int nCount = 0;
				
				if (false == IOHelper.Read<int>(reader, "OffsetFollowCamera::<count>", ref nCount))
				{
					reader.Close();
					AppHelper.Quit();
					return;
				}
				
				_informations[i] = new OffsetFollowCamera.CameraInfo[nCount];
				if (null == _informations[i])
				{
					reader.Close();
					
					AppHelper.Quit("Failed: _informations[" + i + "] = new CameraInfo[" + nCount + "]");
					return;
				}
				
				for (int n = 0; n < _informations[i].Length; ++n)
				{
					// Any read failure quits the app after closing the reader, so a partly read
					// table is never used.
					if (false == _informations[i][n].Read(reader))
					{
						reader.Close();
						
						AppHelper.Quit("Failed: _informations[" + i + "][" + n + "].Read(reader)");
						return;
					}
				}
				reader.Close();
			}
		}
	}
}
