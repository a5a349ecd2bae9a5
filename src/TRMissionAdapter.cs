/*
 * Builds one TRMission for each entry of a mission server table, converts each with ConvertData,
 * and returns them as a TRFoundation array.
 */
using JALRODEX;

public static class TRMissionAdapter
{
    public static TRFoundation[] CreateTRMission(ServerTable _info)
    {
        // A ServerTable that is not a ServerTableMission yields null here, and the next line then
        // throws NullReferenceException.
        ServerTableMission missionInfo = _info as ServerTableMission;
        TRMission[] tsMission;

        tsMission = new TRMission[missionInfo.MissionInfo.Length];

        for (int nI = 0; nI < tsMission.Length; nI++)
        {
            tsMission[nI] = new TRMission();
            tsMission[nI].ConvertData(missionInfo.MissionInfo[nI]);
        }
        return tsMission;
    }
}
