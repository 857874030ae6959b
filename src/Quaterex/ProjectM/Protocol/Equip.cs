/*
 * Declares protobuf-net message contracts for equipment: a full item record, its reform property
 * bonuses and fragment counts. It also declares messages for listing, combining fragments,
 * decomposing, selling, equipping, unequipping, enhancing, reforming and auto-equipping.
 * ProEquipInfo embeds ProEquipReformPropertyInfo, the same type the reform replies return, and the
 * decompose and sell replies reuse ProDropItemInfo lists. Items are named by ulong instance ids,
 * except that the fragment messages key on the int EquipId and the unequip and auto-equip requests
 * use only slot indexes. Every Result is required and always written, every other scalar is
 * omitted at 0 or false, and nested messages may decode as null.
 */
#pragma warning disable 1591

namespace Quaterex.ProjectM.Protocol {
  /// <summary>
  /// Holds the full state of one piece of equipment: two ids, enhance state, reform count and an
  /// optional nested reform property set. A decoded instance has only the fields that were on the
  /// wire, and the rest are zero or null.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ProEquipInfo")]
  public class ProEquipInfo : global::ProtoBuf.IExtensible {
    private ulong _InstanceId;
    private int _EquipId;
    private uint _EnhanceLevel;
    private uint _EnhanceGameMoney;
    private uint _ReformCount;
    private ProEquipReformPropertyInfo _ReformInfo;
    /// <summary>
    /// InstanceId is a ulong, the same type the request messages below use for their instance id
    /// fields. An id of 0 is the default and is not written.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"InstanceId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(ulong))]
    public ulong InstanceId {
      get { return _InstanceId; }
      set { _InstanceId = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"EquipId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int EquipId {
      get { return _EquipId; }
      set { _EquipId = value; }
    }
    /// <summary>
    /// EnhanceLevel and EnhanceGameMoney are uints sent as unsigned varints. EquipEnhanceAck
    /// declares fields with the same names, types and tag numbers 3 and 4.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"EnhanceLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint EnhanceLevel {
      get { return _EnhanceLevel; }
      set { _EnhanceLevel = value; }
    }
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"EnhanceGameMoney", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint EnhanceGameMoney {
      get { return _EnhanceGameMoney; }
      set { _EnhanceGameMoney = value; }
    }
    /// <summary>
    /// ReformCount at tag 5 is omitted when 0. EquipReformSaveResultAck returns a ReformCount of
    /// the same type.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"ReformCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint ReformCount {
      get { return _ReformCount; }
      set { _ReformCount = value; }
    }
    /// <summary>
    /// ReformInfo is null unless tag 6 was present, so an item without reform data decodes with a
    /// null ReformInfo, not an all-zero object. Callers must check it before reading HP or Attack.
    /// </summary>
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"ReformInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public ProEquipReformPropertyInfo ReformInfo {
      get { return _ReformInfo; }
      set { _ReformInfo = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Holds four signed ints at tags 1 to 4, each omitted when zero. An all-zero set encodes as an
  /// empty body, and any negative value costs ten value bytes because TwosComplement sign-extends
  /// it.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ProEquipReformPropertyInfo")]
  public class ProEquipReformPropertyInfo : global::ProtoBuf.IExtensible {
    private int _HP;
    private int _Attack;
    private int _DamageRecvAdd;
    private int _DamageAdd;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"HP", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int HP {
      get { return _HP; }
      set { _HP = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Attack", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int Attack {
      get { return _Attack; }
      set { _Attack = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"DamageRecvAdd", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int DamageRecvAdd {
      get { return _DamageRecvAdd; }
      set { _DamageRecvAdd = value; }
    }
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"DamageAdd", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int DamageAdd {
      get { return _DamageAdd; }
      set { _DamageAdd = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Holds a fragment count keyed by the int EquipId. EquipFragmentUpdateNtf carries one of these
  /// and EquipFragmentListAck carries a list.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ProEquipFragmentInfo")]
  public class ProEquipFragmentInfo : global::ProtoBuf.IExtensible {
    private int _EquipId;
    private uint _CollectCount;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"EquipId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int EquipId {
      get { return _EquipId; }
      set { _EquipId = value; }
    }
    /// <summary>
    /// CollectCount is a uint, so it cannot go below zero on the wire. A count of 0 is not written
    /// and reads back as 0.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"CollectCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint CollectCount {
      get { return _CollectCount; }
      set { _CollectCount = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Holds ProEquipInfo entries in sending order. The list does not reject two entries with the
  /// same InstanceId.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"EquipListAck")]
  public class EquipListAck : global::ProtoBuf.IExtensible {
    private readonly global::System.Collections.Generic.List<ProEquipInfo> _Equip = new global::System.Collections.Generic.List<ProEquipInfo>();
    [global::ProtoBuf.ProtoMember(1, Name=@"Equip", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProEquipInfo> Equip {
      get { return _Equip; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"EquipFragmentListAck")]
  public class EquipFragmentListAck : global::ProtoBuf.IExtensible {
    private readonly global::System.Collections.Generic.List<ProEquipFragmentInfo> _Fragment = new global::System.Collections.Generic.List<ProEquipFragmentInfo>();
    [global::ProtoBuf.ProtoMember(1, Name=@"Fragment", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProEquipFragmentInfo> Fragment {
      get { return _Fragment; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"EquipFragmentUpdateNtf")]
  public class EquipFragmentUpdateNtf : global::ProtoBuf.IExtensible {
    private ProEquipFragmentInfo _Fragment;
    /// <summary>
    /// Carries a single optional fragment record. If Fragment is left null the notification encodes
    /// to zero bytes and decodes with Fragment null.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Fragment", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public ProEquipFragmentInfo Fragment {
      get { return _Fragment; }
      set { _Fragment = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Keys on the int EquipId rather than a ulong instance id. EquipId 0 is the default and leaves
  /// the message empty.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"EquipFragmentCombineReq")]
  public class EquipFragmentCombineReq : global::ProtoBuf.IExtensible {
    private int _EquipId;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"EquipId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int EquipId {
      get { return _EquipId; }
      set { _EquipId = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Carries only a required Result and, unlike EquipDecomposeAck, no item list.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"EquipFragmentCombineAck")]
  public class EquipFragmentCombineAck : global::ProtoBuf.IExtensible {
    private int _Result;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"EquipDecomposeReq")]
  public class EquipDecomposeReq : global::ProtoBuf.IExtensible {
    private readonly global::System.Collections.Generic.List<ulong> _EquipInsIdList = new global::System.Collections.Generic.List<ulong>();
    /// <summary>
    /// The ids are repeated without IsPacked, so each gets its own tag byte. Ids 5, 6 and 7 encode
    /// as three tag-value pairs of two bytes each, six bytes in all. Duplicate ids are sent as
    /// given.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, Name=@"EquipInsIdList", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public global::System.Collections.Generic.List<ulong> EquipInsIdList {
      get { return _EquipInsIdList; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"EquipDecomposeAck")]
  public class EquipDecomposeAck : global::ProtoBuf.IExtensible {
    private int _Result;
    private readonly global::System.Collections.Generic.List<ProDropItemInfo> _ItemGet = new global::System.Collections.Generic.List<ProDropItemInfo>();
    /// <summary>
    /// Result is written even when 0, and ItemGet at tag 2 lists the returned ProDropItemInfo
    /// entries in order.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    [global::ProtoBuf.ProtoMember(2, Name=@"ItemGet", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProDropItemInfo> ItemGet {
      get { return _ItemGet; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Has three optional fields, and both slot indexes are uints whose default is 0. Targeting slot
  /// 0 of team slot 0 sends only EquipInsId, and the receiver reads both indexes back as 0.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"EquipSetReq")]
  public class EquipSetReq : global::ProtoBuf.IExtensible {
    private ulong _EquipInsId;
    private uint _EquipSlotIndex;
    private uint _BattleTeamSlotIndex;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"EquipInsId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(ulong))]
    public ulong EquipInsId {
      get { return _EquipInsId; }
      set { _EquipInsId = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"EquipSlotIndex", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint EquipSlotIndex {
      get { return _EquipSlotIndex; }
      set { _EquipSlotIndex = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"BattleTeamSlotIndex", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint BattleTeamSlotIndex {
      get { return _BattleTeamSlotIndex; }
      set { _BattleTeamSlotIndex = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Carries Result alone. Because Result is required with no default, even a 0 Result encodes as
  /// two bytes, so this message is never empty.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"EquipSetAck")]
  public class EquipSetAck : global::ProtoBuf.IExtensible {
    private int _Result;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Has the same shape and tag as EquipDecomposeReq, a repeated ulong list at tag 1, so the two
  /// requests produce identical bytes for the same ids.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"EquipSellReq")]
  public class EquipSellReq : global::ProtoBuf.IExtensible {
    private readonly global::System.Collections.Generic.List<ulong> _EquipInsIdList = new global::System.Collections.Generic.List<ulong>();
    [global::ProtoBuf.ProtoMember(1, Name=@"EquipInsIdList", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public global::System.Collections.Generic.List<ulong> EquipInsIdList {
      get { return _EquipInsIdList; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Has no Result field, unlike EquipDecomposeAck. The ItemGet list at tag 1 is all it carries, so
  /// an empty list encodes to zero bytes.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"EquipSellAck")]
  public class EquipSellAck : global::ProtoBuf.IExtensible {
    private readonly global::System.Collections.Generic.List<ProDropItemInfo> _ItemGet = new global::System.Collections.Generic.List<ProDropItemInfo>();
    [global::ProtoBuf.ProtoMember(1, Name=@"ItemGet", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProDropItemInfo> ItemGet {
      get { return _ItemGet; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Carries the same two slot fields as EquipSetReq but at tags 1 and 2 instead of 2 and 3. The
  /// two messages therefore cannot be decoded as each other even though the field names match.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"EquipUnSetReq")]
  public class EquipUnSetReq : global::ProtoBuf.IExtensible {
    private uint _EquipSlotIndex;
    private uint _BattleTeamSlotIndex;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"EquipSlotIndex", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint EquipSlotIndex {
      get { return _EquipSlotIndex; }
      set { _EquipSlotIndex = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"BattleTeamSlotIndex", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint BattleTeamSlotIndex {
      get { return _BattleTeamSlotIndex; }
      set { _BattleTeamSlotIndex = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Carries the same single required Result as EquipSetAck.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"EquipUnSetAck")]
  public class EquipUnSetAck : global::ProtoBuf.IExtensible {
    private int _Result;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"EquipRemoveNtf")]
  public class EquipRemoveNtf : global::ProtoBuf.IExtensible {
    private readonly global::System.Collections.Generic.List<ulong> _EquipInstanceId = new global::System.Collections.Generic.List<ulong>();
    /// <summary>
    /// Lists ulong instance ids, one tag per id as in EquipDecomposeReq, and an empty list gives an
    /// empty notification.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, Name=@"EquipInstanceId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public global::System.Collections.Generic.List<ulong> EquipInstanceId {
      get { return _EquipInstanceId; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"EquipGetNtf")]
  public class EquipGetNtf : global::ProtoBuf.IExtensible {
    private readonly global::System.Collections.Generic.List<ProEquipInfo> _Equips = new global::System.Collections.Generic.List<ProEquipInfo>();
    /// <summary>
    /// Carries whole ProEquipInfo records at tag 1 in sending order, each with its nested
    /// ReformInfo when that was set.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, Name=@"Equips", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProEquipInfo> Equips {
      get { return _Equips; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"EquipEnhanceReq")]
  public class EquipEnhanceReq : global::ProtoBuf.IExtensible {
    private ulong _EquipInsId;
    private bool _IsAuto;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"EquipInsId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(ulong))]
    public ulong EquipInsId {
      get { return _EquipInsId; }
      set { _EquipInsId = value; }
    }
    /// <summary>
    /// IsAuto is written only when true, so false and absent decode the same.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"IsAuto", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool IsAuto {
      get { return _IsAuto; }
      set { _IsAuto = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"EquipEnhanceAck")]
  public class EquipEnhanceAck : global::ProtoBuf.IExtensible {
    private int _Result;
    private ulong _EquipInstanceId;
    private uint _EnhanceLevel;
    private uint _EnhanceGameMoney;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    /// <summary>
    /// EquipInstanceId is the ulong at tag 2, while ProEquipInfo keeps its instance id at tag 1.
    /// EnhanceLevel and EnhanceGameMoney match ProEquipInfo's tags 3 and 4 and their uint type.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"EquipInstanceId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(ulong))]
    public ulong EquipInstanceId {
      get { return _EquipInstanceId; }
      set { _EquipInstanceId = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"EnhanceLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint EnhanceLevel {
      get { return _EnhanceLevel; }
      set { _EnhanceLevel = value; }
    }
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"EnhanceGameMoney", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint EnhanceGameMoney {
      get { return _EnhanceGameMoney; }
      set { _EnhanceGameMoney = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"EquipReformReq")]
  public class EquipReformReq : global::ProtoBuf.IExtensible {
    private ulong _EquipInsId;
    private int _ReformType;
    private uint _ReformCount;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"EquipInsId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(ulong))]
    public ulong EquipInsId {
      get { return _EquipInsId; }
      set { _EquipInsId = value; }
    }
    /// <summary>
    /// With ReformType at its default 0, tag 2 is omitted. A request with ReformType 0 and
    /// ReformCount 0 therefore carries only EquipInsId.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ReformType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int ReformType {
      get { return _ReformType; }
      set { _ReformType = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"ReformCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint ReformCount {
      get { return _ReformCount; }
      set { _ReformCount = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"EquipReformAck")]
  public class EquipReformAck : global::ProtoBuf.IExtensible {
    private int _Result;
    private ProEquipReformPropertyInfo _ReformProperty;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    /// <summary>
    /// ReformProperty is a nested optional message. When it is null only the required Result is
    /// sent, and the reader gets null.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ReformProperty", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public ProEquipReformPropertyInfo ReformProperty {
      get { return _ReformProperty; }
      set { _ReformProperty = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Has no fields, so it names no equipment instance. In this exchange the instance appears only
  /// in the reply's EquipInstanceId.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"EquipReformSaveResultReq")]
  public class EquipReformSaveResultReq : global::ProtoBuf.IExtensible {
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"EquipReformSaveResultAck")]
  public class EquipReformSaveResultAck : global::ProtoBuf.IExtensible {
    private int _Result;
    private ulong _EquipInstanceId;
    private uint _ReformCount;
    private ProEquipReformPropertyInfo _ReformProperty;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"EquipInstanceId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(ulong))]
    public ulong EquipInstanceId {
      get { return _EquipInstanceId; }
      set { _EquipInstanceId = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"ReformCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint ReformCount {
      get { return _ReformCount; }
      set { _ReformCount = value; }
    }
    /// <summary>
    /// ReformCount and ReformProperty have the same types as ProEquipInfo.ReformCount and
    /// ProEquipInfo.ReformInfo, but sit at tags 3 and 4 here instead of 5 and 6.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"ReformProperty", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public ProEquipReformPropertyInfo ReformProperty {
      get { return _ReformProperty; }
      set { _ReformProperty = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"AutoEquipReq")]
  public class AutoEquipReq : global::ProtoBuf.IExtensible {
    private uint _BattleTeamSlotIndex;
    /// <summary>
    /// BattleTeamSlotIndex is the same uint field that EquipSetReq sends at tag 3, here at tag 1,
    /// so slot 0 sends an empty request.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"BattleTeamSlotIndex", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint BattleTeamSlotIndex {
      get { return _BattleTeamSlotIndex; }
      set { _BattleTeamSlotIndex = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"AutoEquipAck")]
  public class AutoEquipAck : global::ProtoBuf.IExtensible {
    private int _Result;
    /// <summary>
    /// Carries the same single required Result as the other result-only replies in this file.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Values of EquipReformReq.ReformType: which reform property table the server draws from.
  /// </summary>
  public static class EquipLockType {
    /// <summary>
    /// These are const fields, so their values are copied into each calling assembly at build time,
    /// and a changed value takes effect only after callers are rebuilt. ELT_Normal equals the
    /// DefaultValue on ReformType, so it is never written.
    /// </summary>
    public const int ELT_Normal = 0;
    /// <summary>
    /// ELT_Advance costs one tag byte plus one value byte when sent as ReformType. Any other int
    /// also decodes without error, since nothing here restricts ReformType to these two constants.
    /// </summary>
    public const int ELT_Advance = 1;
  }

}

#pragma warning restore 1591
