// Stand-in for the game's REST server: friends, friend raids, PvP, rankings and team battle.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Api
	{
		private void RegisterSocial()
		{
		}

		private object Friend(User f)
		{
			return new { srl = f.Srl, level = f.Level, playerIndex = f.Team[f.MntTeamIndex][0], name = f.Name, lastdate = Date(f.LastLoginDay), online = f.Online ? 1 : 0, profileIconIndex = f.MntProfileIcon };
		}

		private int RankOf(User u)
		{
			return 1 + _users.All.Count(o => o.RankPoint > u.RankPoint);
		}

		private Raid NewRaid(User finder)
		{
			JArray boss = _tables.Rows("Boss").Cast<JArray>().FirstOrDefault();
			int hp = boss == null ? 1000 : (int)(float)boss[5];
			Raid raid = new Raid { Srl = _users.NextRaidSrl++, FinderSrl = finder.Srl, StageIndex = finder.PlayingStage, BossMaxHp = hp, BossRemainHp = hp, Limit = DateTime.Now.AddHours(1) };
			_users.Raids.Add(raid);
			return raid;
		}

		private object VictoryRaid(Raid raid)
		{
			if (raid == null)
				return null;
			return new { srl = raid.Srl, stageIndex = raid.StageIndex, bossLevel = raid.BossLevel, bossRemainHp = raid.BossRemainHp, limitDate = (int)(raid.Limit - DateTime.Now).TotalSeconds };
		}
	}
}
