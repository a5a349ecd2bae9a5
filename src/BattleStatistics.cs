/*
 * Collects per-player battle totals (damage dealt, damage taken and healing) keyed by party
 * SessId, then turns them into a contribution ranking. One shared BattleStatistics instance owns a
 * dictionary of BattleStatisticsRecord objects. The Add*Record methods accumulate into these
 * records and create one on first use for an unknown key, while SetRecordValueToSessId overwrites
 * the totals of existing records. After a battle, CalculateContributionPoint refreshes each
 * member's cached point, CalculateContributionRank sorts those cached points into rankList, and
 * the rank lookups and GetContributionRankList read from that sorted list. ContributionRankRecord
 * is the plain row type that GetContributionRankList returns.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using JALRODEX;

public class BattleStatistics
{
    //-------------------------------------------------------------------------
    // Instance
    //-------------------------------------------------------------------------
    private static BattleStatistics _instance = new BattleStatistics();
    public static BattleStatistics Instance { get { return _instance; } }

    //-------------------------------------------------------------------------
    // 왼쪽 파티기믹용 데이터
    private Dictionary<int, BattleStatisticsRecord> records = new Dictionary<int, BattleStatisticsRecord>();
    // 오른쪽기여도 랭크용 데이터 딕셔너리 + 정렬된 리스트
    private Dictionary<int, int> contributionRanks = new Dictionary<int, int>();
    /// <summary>
    /// Stays null until CalculateContributionRank runs, and both rank lookups dereference it, so
    /// that method must be called before either lookup.
    /// </summary>
    private List<KeyValuePair<int, int>> rankList;

    // 싱글톤
    private BattleStatistics()
    {
        
    }

    //-------------------------------------------------------------------------
    // CharIndex로 Record얻기
    public BattleStatisticsRecord GetRecord(int index)
    {
        // An unknown key logs and returns null instead of throwing, so callers have to check the
        // result; CalculateContributionPoint does.
        if (records.ContainsKey(index))
        {
            return records[index];
        }
        else
        {
            Debug.Log("Doesn't have the record index : " + index);
            return null;
        }
    }
    
    //-------------------------------------------------------------------------
    // Records(전투 통계 기록)를 초기화 ( Dictionary.Clear() )
    public void InitRecords () {
        
        records.Clear();
    }

    //-------------------------------------------------------------------------
    // 파티원의 SessId마다 전투통계용 Record를 생성하여 등록한다.
    public void SetRecordsDefaultValue() {
        
        // Dictionary.Add throws if a SessId already has a record, so InitRecords has to clear
        // records left from an earlier battle before this runs.
        for (int i =0; i< Sharing.MultiuserParty.Count; i++)
        {
            int charIndex = Sharing.MultiuserParty[i].NetworkInfo.SessId;
            BattleStatisticsRecord record = new BattleStatisticsRecord(charIndex);
            records.Add(charIndex, record);
        }
    }

    //-------------------------------------------------------------------------
    public void SetRecordValueToSessId(int charIndex, int totalDamage, int totalAttackedDamage, int totalHeal)
    {
        // SessIds without a record are silently ignored here, unlike the Add*Record methods, which
        // create a new record for an unknown key.
        if (records.ContainsKey(charIndex))
        {
            records[charIndex].SetTotalDamage(totalDamage);
            records[charIndex].SetTotalAttackedDamage(totalAttackedDamage);
            records[charIndex].SetTotalHeal(totalHeal);
        }
    }
    
    //-------------------------------------------------------------------------
    // 현재 Record목록에서 Key값을 검색하여 있을 경우 Attack만 업데이트 시키며
    // Record가 없는 Key값일 경우 새롭게 BattleStatistices를 Record목록에 추가 시킨다.
    public void AddAttackRecord (int charIndex, int damageValue, bool isFinishAttack) {

        // Either branch leaves exactly one record for charIndex with this attack applied once; the
        // same pattern is used for heal and damage taken below.
        if (records.ContainsKey(charIndex))
        {
            records[charIndex].OnAttack(damageValue, isFinishAttack);
        }
        else
        {
            BattleStatisticsRecord record = new BattleStatisticsRecord(charIndex);
            record.OnAttack(damageValue,isFinishAttack);
            records.Add(charIndex, record);
        }
    }
    
    //-------------------------------------------------------------------------
    // 현재 Record목록에서 Key값을 검색하여 있을 경우 Heal값만 업데이트 시키며
    // Record가 없는 Key값일 경우 새롭게 BattleStatistices를 Record목록에 추가 시킨다.
    public void AddHealRecord (int charIndex, int healValue) {

        if (records.ContainsKey(charIndex))
        {
            records[charIndex].OnHeal(healValue);
        }
        else
        {
            BattleStatisticsRecord record = new BattleStatisticsRecord(charIndex);
            record.OnHeal(healValue);
            records.Add(charIndex, record);
        }
    }

    //-------------------------------------------------------------------------
    // 현재 Record목록에서 Key값을 검색하여 있을 경우 Attacked값만 업데이트 시키며
    // Record가 없는 Key값일 경우 새롭게 BattleStatistices를 Record목록에 추가 시킨다.
    public void AddAttackedRecord (int charIndex, int damageValue) {

        if (records.ContainsKey(charIndex))
        {
            records[charIndex].OnAttacked(damageValue);
        }
        else
        {
            BattleStatisticsRecord record = new BattleStatisticsRecord(charIndex);
            record.OnAttacked(damageValue);
            records.Add(charIndex, record);
        }
    }

    //-------------------------------------------------------------------------
    public void CalculateContributionRank()
    {
        // The table is rebuilt from scratch on every call, so players removed from records since
        // the last call drop out of the ranking.
        contributionRanks.Clear();
        for (int i = 0; i < records.Count; i++)
        {
            KeyValuePair<int, BattleStatisticsRecord> kv = records.ElementAt(i);
            // This reads the cached ContributionPoint, which only changes when
            // GetContributionPoint runs, so CalculateContributionPoint should come first or old or
            // zero points get ranked.
            contributionRanks.Add(kv.Key, kv.Value.ContributionPoint);
        }

        rankList = contributionRanks.ToList();

        // Negating CompareTo sorts by points in descending order. Example: {7:300, 3:500, 9:100}
        // becomes [(3,500), (7,300), (9,100)]. List.Sort is not stable, so players with equal
        // points may come out in either order.
        rankList.Sort((KeyValuePair<int, int> v1, KeyValuePair<int, int> v2) =>
        {
            return (-1) * v1.Value.CompareTo(v2.Value);
        });
    }

    //-------------------------------------------------------------------------
    public int GetRankFromContributionRank(int sessId)
    {
        // The rank is the 1-based list position. In the example above SessId 7 sits at index 1 and
        // gets rank 2; tied players still get distinct ranks, and a SessId not in the list gets 0.
        var index = rankList.FindIndex((KeyValuePair<int, int> kvp) => kvp.Key == sessId);
        if (index != -1)
        {
            return index + 1;
        }
        return 0;
    }
    //-------------------------------------------------------------------------
    public int GetContributionPointfromContributionRank(int sessId)
    {
        // Find returns a default pair with Value 0 when sessId is missing, so an absent player and
        // a player with zero points both yield 0.
        var contribution = rankList.Find((KeyValuePair<int, int> kvp) => kvp.Key == sessId);
        if (contribution.Value != 0)
        {
            return contribution.Value;
        }
        return 0;
    }
    //-------------------------------------------------------------------------
    // 기여도 순위 리스트를 얻기
    public List<ContributionRankRecord> GetContributionRankList()
    {
        // One row per current party member, in party order, before sorting by rank.
        List<ContributionRankRecord> ContributionRankRecordList = new List<ContributionRankRecord>();

        for (int i = 0; i < Sharing.MultiuserParty.Count; i++)
        {
            int charIndex = Sharing.MultiuserParty[i].NetworkInfo.SessId;
            BattleStatisticsRecord record = Instance.GetRecord(charIndex);
            ContributionRankRecord contriRecord = new ContributionRankRecord();
            contriRecord.rank = this.GetRankFromContributionRank(charIndex);
            contriRecord.nickName = Sharing.MultiuserParty[i].NetworkInfo.Nickname;
            // The points are recomputed from the record here rather than taken from rankList, so
            // they also refresh the record's cached value.
            contriRecord.contributionPoint = record.GetContributionPoint();
            ContributionRankRecordList.Add(contriRecord);
        }

        // Ascending by rank. Members absent from rankList have rank 0 and so come before rank 1.
        ContributionRankRecordList.Sort((ContributionRankRecord A, ContributionRankRecord B) =>
        {
            if (A.rank > B.rank) return 1;
            if (A.rank < B.rank) return -1;
            return 0;
        });

        return ContributionRankRecordList;
    }
    //-------------------------------------------------------------------------
    // 기여도 점수 계산
    public void CalculateContributionPoint()
    {   
        for (int i =0; i< Sharing.MultiuserParty.Count; i++)
        {
            int charIndex = Sharing.MultiuserParty[i].NetworkInfo.SessId;
            BattleStatisticsRecord record = Instance.GetRecord(charIndex);
            if (record != null)
            {
                // The return value is discarded; the call is made only to refresh the record's
                // cached contributionPoint for the next ranking. Party members without a record
                // are skipped.
                record.GetContributionPoint();
            }
        }
    }
}


//-------------------------------------------------------------------------
// ContributionRank Record class
//-------------------------------------------------------------------------
public class ContributionRankRecord
{
    /// <summary>
    /// 1-based position from GetRankFromContributionRank, or 0 when the player was not in the
    /// ranking.
    /// </summary>
    public int rank;
    public string nickName;
    public int contributionPoint;
}

//-------------------------------------------------------------------------
// Record class
//-------------------------------------------------------------------------
public class BattleStatisticsRecord
{
    //-------------------------------------------------------------------------
    // Constants
    private const int ATK_CORRECTION = 1;
    /// <summary>
    /// With every multiplier at 1, each total counts at face value in GetContributionPoint.
    /// </summary>
    private const int DEF_CORRECTION = 1;
    private const int HEAL_CORRECTION = 1;


    // member
    private int characterIndex;

    private int totalDamage; // ATK
    private int totalHeal; // HEAL
    private int totalAttackedDamage; // DEF


    /// <summary>
    /// Largest single hit passed to OnAttack. It starts at 0, so hits of zero or below never change
    /// it.
    /// </summary>
    private int maximumDamage;
    private int attackCount;
    private int finishAttackCount;

    public int CharacterIndex { get { return characterIndex; } }
    public int TotalDamage { get { return totalDamage; } }
    public int TotalHeal { get { return totalHeal; } }
    public int TotalAttackedDamage { get { return totalAttackedDamage; } }

    public int MaximumDamage { get { return maximumDamage; } }
    public int AttackCount { get { return attackCount; } }
    public int FinishAttackCount { get { return finishAttackCount; } }

    /// <summary>
    /// Cached result of the last GetContributionPoint call; it does not follow later OnAttack,
    /// OnHeal or Set* calls until that method runs again.
    /// </summary>
    private int contributionPoint;
    public int ContributionPoint { get { return contributionPoint; } }

    //-------------------------------------------------------------------------
    public BattleStatisticsRecord(int index)
    {
        this.characterIndex = index;

        this.totalDamage = 0;
        this.totalHeal = 0;
        this.totalAttackedDamage = 0;

        this.maximumDamage = 0;
        this.attackCount = 0;
        this.finishAttackCount = 0;
    }

    //-------------------------------------------------------------------------
    public void OnAttack(int damage, bool isFinishAtk)
    {
        this.totalDamage += damage;
        this.attackCount += 1;

        // Checked after the total is updated, so the first positive hit always becomes the
        // maximum.
        if (damage > this.maximumDamage)
        {
            this.maximumDamage = damage;
        }

        if (isFinishAtk)
        {
            this.finishAttackCount += 1;
        }
    }

    //-------------------------------------------------------------------------
    public void OnHeal(int healValue)
    {
        this.totalHeal += healValue;
    }
    //-------------------------------------------------------------------------
    public void OnAttacked(int damage)
    {
        this.totalAttackedDamage += damage;
    }


    //-------------------------------------------------------------------------
    // 전투통계 TATAL DATA 값을 강제로 SYNC 맞출 경우
    public void SetTotalDamage(int totalDamageValue)
    {
        // Only the total is replaced; attackCount, maximumDamage and finishAttackCount keep
        // whatever OnAttack accumulated.
        this.totalDamage = totalDamageValue;
    }
    //-------------------------------------------------------------------------
    public void SetTotalAttackedDamage(int totalAttackedDamageValue)
    {
        this.totalAttackedDamage = totalAttackedDamageValue;
    }
    //-------------------------------------------------------------------------
    public void SetTotalHeal(int totalHealValue)
    {
        this.totalHeal = totalHealValue;
    }

    //-------------------------------------------------------------------------
    // 사용자 기여도 랭크 계산용 값 리턴
    public int GetContributionPoint()
    {
        // Example: damage 1200, damage taken 300 and heal 500 give 1200 + 300 + 500 = 2000, which
        // is stored and returned.
        this.contributionPoint =  (this.TotalDamage * ATK_CORRECTION) + (this.TotalAttackedDamage * DEF_CORRECTION) + (this.TotalHeal * HEAL_CORRECTION);
        return this.contributionPoint;
    }


    //-------------------------------------------------------------------------
}
