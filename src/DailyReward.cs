/*
 * Stores the daily reward table in a single shared instance. SetServerTable turns each server row
 * of three integers into a read-only DailyReward whose index is the row position plus one.
 */
using UnityEngine;

public class ServerTRDailyReward
{
  private ServerTRDailyReward() { }
  private static ServerTRDailyReward _instance = new ServerTRDailyReward();
  public static ServerTRDailyReward Instance { get { return _instance; } }
  public DailyReward[] DailyRewards;

  //  최초 접속 시에만 돌면 된다.
  public void SetServerTable(int[][] rewardTbl)
  {
    DailyRewards = new DailyReward[rewardTbl.Length];
    for (int i = 0; i < rewardTbl.Length; i++)
    {
      // Each row must have at least three columns, read as type, value and count, so row 0 becomes
      // Index 1.
      DailyRewards[i] = new DailyReward(i+1, rewardTbl[i][0], rewardTbl[i][1], rewardTbl[i][2]);
    }
  }
}

public class DailyReward
{
  private int _index;
  private int _resType;
  private int _resValue;
  private int _resCount;

  public DailyReward(int index, int resType, int resValue, int resCount)
  {
    _index = index;
    _resType = resType;
    _resValue = resValue;
    _resCount = resCount;
  }

  public int Index
  {
    get { return _index; }
  }
  public int ResType
  {
    get { return _resType; }
  }

  public int ResValue
  {
    get { return _resValue; }
  }

  public int ResCount
  {
    get { return _resCount; }
  }
}
