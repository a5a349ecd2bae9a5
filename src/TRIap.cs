/*
 * Holds two string identifiers for a purchasable entry, read after the TRFoundation base fields
 * either from labelled text through IOHelper or from BinaryReader strings.
 */
using UnityEngine;
using System.IO;
using JALRODEX;

public class TRIap : TRFoundation
{
    string          _purchaseId                         = string.Empty;
    string          _inAppId                            = string.Empty;
    
    public string       PurchaseId                      { get { return _purchaseId;         } }
    public string       InAppId                         { get { return _inAppId;            } }

    public TRIap()
    {
    }
    
    /// <summary>
    /// Stops at the first failed read and returns false, and any field read before the failure
    /// keeps its new value.
    /// </summary>
    public override bool Read(TextReader reader)
    {
        if (!base.Read(reader))                                     return false;
        if (!IOHelper.Read<string>  (reader, "TRIap::_purchaseId",  ref _purchaseId))       return false;
        if (!IOHelper.Read<string>  (reader, "TRIap::_inAppId",     ref _inAppId))          return false;

        return true;
    }

    /// <summary>
    /// The strings must follow the base fields in this order. A short stream throws from
    /// BinaryReader instead of returning false.
    /// </summary>
    public override bool ReadBinary(BinaryReader reader)
    {
        if (!base.ReadBinary(reader))                               return false;

        _purchaseId     = reader.ReadString();
        _inAppId        = reader.ReadString();

        return true;
    }
}
