/// <summary>
/// Maps a fixed set of integer ids to hard-coded Korean UI texts through a switch and returns the
/// empty string for any id not listed. The ids fall into sparse groups (1–6, 50–54, 100–106,
/// 150–152, 160–162, 165–166, 200–202, 300–301, 1000–1006), so callers must pass an exact listed
/// id; an offset that lands in a gap yields an empty string.
/// </summary>
public static class UIString
{
	public static string GetString(int index)
	{
		// Stays empty when no case matches, for example for id 0 or 7.
		string result = string.Empty;
		switch (index)
		{
		case 1:
			result = "그레이스";
			break;
		case 2:
			result = "레이라";
			break;
		case 3:
			result = "이멧";
			break;
		case 4:
			result = "엘레나";
			break;
		case 5:
			result = "히로";
			break;
		case 6:
			result = "윤아";
			break;
		case 50:
			result = "장착 해제";
			break;
		case 51:
			result = "장착";
			break;
		case 52:
			result = "아이템 강화";
			break;
		case 53:
			result = "아이템 승급";
			break;
		case 54:
			result = "이 소모됩니다.";
			break;
		case 100:
			result = "선택하시겠습니까?";
			break;
		case 101:
			result = "골드가 모자라 강화를 할 수 없습니다.";
			break;
		case 102:
			result = "이미 아이템이 최대레벨에 도달하였습니다.";
			break;
		case 103:
			result = "강화에 사용할 재료가 가득찼습니다.";
			break;
		case 104:
			result = "직업이 맞지않아 장착 할 수 없습니다.";
			break;
		case 105:
			result = "판매리스트가 가득 찼습니다.";
			break;
		case 106:
			result = "한번에 5개까지 선물 할 수 있습니다.";
			break;
		case 150:
			result = "전투 준비";
			break;
		case 151:
			result = "보상 받기";
			break;
		case 152:
			result = "전투 시작";
			break;
		case 160:
			result = "난이도 : 쉬움";
			break;
		case 161:
			result = "난이도 : 보통";
			break;
		case 162:
			result = "난이도 : 어려움";
			break;
		case 165:
			result = "방 만들기";
			break;
		case 166:
			result = "방 입장";
			break;
		case 200:
			result = "업데이트 준비 중 입니다.";
			break;
		case 201:
			result = "우편함으로 레이드 보상이 지급되었습니다.";
			break;
		case 202:
			result = "존재하지 않는 방입니다.";
			break;
		case 300:
			result = "크리스탈이 부족합니다.";
			break;
		case 301:
			result = "명예포인트가 부족합니다.";
			break;
		case 1000:
			result = "업데이트 준비중입니다.";
			break;
		case 1001:
			result = "참여할 방의 번호를 입력하세요.";
			break;
		case 1002:
			result = "함께 할 친구의 닉네임을 입력하세요.";
			break;
		case 1003:
			result = "방 찾기";
			break;
		case 1004:
			result = "친구 찾기";
			break;
		case 1005:
			result = "유져를 찾을 수 없습니다.";
			break;
		case 1006:
			result = "방을 찾을 수 없습니다.";
			break;
		}
		return result;
	}
}
