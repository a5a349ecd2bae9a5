/*
 * Holds one trap definition: warning and wait times, radius, damage, particle name, hit delay and
 * hit count. Read and ReadBinary fill these in the same order after the base class record
 * succeeds. Read returns false at the first field IOHelper fails to read.
 */
using System.IO;
using UnityEngine;

public class TRTrap : TRFoundation 
{
    float _warningTime;
    float _waitTime;
    float _radius;
    int _damage;
    string _particleName;
    float _hitDelay;
    int _hitCount;
    
    public float WarningTime { get { return _warningTime; } }
    public float WaitTime { get { return _waitTime; } }
    public float Radius { get { return _radius; } }
    public int Damage { get { return _damage; } }
    public string ParticleName { get { return _particleName; } }
    public float HitDelay { get { return _hitDelay; } }
    public int HitCount { get { return _hitCount; } }

    public override bool Read(TextReader reader)
    {
        if (!base.Read(reader))
            return false;

        if (!IOHelper.Read(reader, "TRTrap::_warningTime", ref _warningTime))
            return false;
        if (!IOHelper.Read(reader, "TRTrap::_waitTime", ref _waitTime))
            return false;
        if (!IOHelper.Read(reader, "TRTrap::_radius", ref _radius))
            return false;
        if (!IOHelper.Read(reader, "TRTrap::_damage", ref _damage))
            return false;
        if (!IOHelper.Read(reader, "TRTrap::_particleName", ref _particleName))
            return false;
        if (!IOHelper.Read(reader, "TRTrap::_hitDelay", ref _hitDelay))
            return false;
        if (!IOHelper.Read(reader, "TRTrap::_hitCount", ref _hitCount))
            return false;
        
        return true;
    }

    /// <summary>
    /// The binary layout mixes Singles, Int32s and one length-prefixed string. Because the particle
    /// name sits between damage and hit delay, its length prefix fixes the offset of the last two
    /// fields. A short stream throws rather than returning false.
    /// </summary>
    public override bool ReadBinary(BinaryReader reader)
    {
        if (!base.ReadBinary(reader))
            return false;

        _warningTime = reader.ReadSingle();
        _waitTime = reader.ReadSingle();
        _radius = reader.ReadSingle();
        _damage = reader.ReadInt32();
        // The string must come before the hit delay and hit count reads to keep the byte order.
        _particleName = reader.ReadString();
        _hitDelay = reader.ReadSingle();
        _hitCount = reader.ReadInt32();
                
        return true;
    }
}
