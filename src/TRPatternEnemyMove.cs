/*
 * Holds a movement pattern: an execution condition, a behavior pattern number, an animation name
 * and exactly four 3D waypoints. The text reader takes each waypoint as three labelled floats x,
 * y, z. The binary reader takes the same values as twelve consecutive singles after the two
 * integers and the string.
 */
using UnityEngine;
using System.IO;

public class TRPatternEnemyMove : TRFoundation
{
    private int _exeCondition;
    private int _behaviorPattern;
    private string _animName;
    private Vector3[] _wayPoint;

    public int BehaviorPattern { get { return _behaviorPattern; } }
    /// <summary>
    /// Valid indices are 0 to 3, because both readers always allocate four waypoints.
    /// </summary>
    public Vector3 WayPoint(int index) { return _wayPoint[index]; }

    public override bool Read(TextReader reader)
    {
        if (!base.Read(reader))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRPatternEnemyMove::_exeCondition", ref _exeCondition))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRPatternEnemyMove::_behaviorPattern", ref _behaviorPattern))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRPatternEnemyMove::_animName", ref _animName))
        {
            return false;
        }
        // The waypoint count is fixed at four rather than read from the data, so the source must
        // always hold exactly four x, y, z triples.
        _wayPoint = new Vector3[4];
        for (int i = 0; i < 4; i++)
        {

            if (!IOHelper.Read(reader, "TRPatternEnemyMove::_wayPoint[" + i + "].x", ref _wayPoint[i].x))
            {
                return false;
            }
            if (!IOHelper.Read(reader, "TRPatternEnemyMove::_animName[" + i + "].y", ref _wayPoint[i].y))
            {
                return false;
            }
            if (!IOHelper.Read(reader, "TRPatternEnemyMove::_animName[" + i + "].z", ref _wayPoint[i].z))
            {
                return false;
            }
        }
        return true;
    }

    public override bool ReadBinary(BinaryReader reader)
    {
        if (!base.ReadBinary(reader))
        {
            return false;
        }
        _exeCondition = reader.ReadInt32();
        _behaviorPattern = reader.ReadInt32();
        _animName = reader.ReadString();
        _wayPoint = new Vector3[4];
        // _wayPoint.Length is 4 here, so this loop reads 12 floats, 48 bytes in all.
        for (int i = 0; i < _wayPoint.Length; ++i )
        {
            _wayPoint[i].x = reader.ReadSingle();
            _wayPoint[i].y = reader.ReadSingle();
            _wayPoint[i].z = reader.ReadSingle();
        }
        return true;
    }
}
