/*
 * Declares the protobuf-net messages for kongfu data. ProKongfuInfo describes one owned instance,
 * ProKongfuFragmentInfo counts fragments under one kongfu id, and request/ack pairs cover listing
 * fragments, combining, setting and unsetting slots, enhancing, reforming and decomposing. Three
 * notifications carry removed instance ids, a list of kongfu records, and one fragment record. An
 * instance is addressed by a ulong instance id, separate from the int KongfuId, so the set,
 * enhance, reform and decompose requests carry ulongs while combine carries the int. The acks for
 * combine, set, unset, enhance, reform and decompose each carry a required int Result.
 */
#pragma warning disable 1591

namespace Quaterex.ProjectM.Protocol {
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ProKongfuInfo")]
  public class ProKongfuInfo : global::ProtoBuf.IExtensible {
    /// <summary>
    /// A ulong varint takes one byte for values up to 127 and ten bytes for values at or above
    /// 2^63. An InstanceId of 0 is the default and is omitted.
    /// </summary>
    private ulong _InstanceId;
    private int _KongfuId;
    /// <summary>
    /// EnhanceLevel and ReformLevel are unsigned, so no negative level can be represented. A level
    /// of 0 is left off the wire.
    /// </summary>
    private uint _EnhanceLevel;
    private uint _ReformLevel;
    private int _CurrentExp;
    private int _TotalExp;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"InstanceId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(ulong))]
    public ulong InstanceId {
      get { return _InstanceId; }
      set { _InstanceId = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"KongfuId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int KongfuId {
      get { return _KongfuId; }
      set { _KongfuId = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"EnhanceLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint EnhanceLevel {
      get { return _EnhanceLevel; }
      set { _EnhanceLevel = value; }
    }
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"ReformLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint ReformLevel {
      get { return _ReformLevel; }
      set { _ReformLevel = value; }
    }
    /// <summary>
    /// CurrentExp and TotalExp are signed ints in two's-complement varint form. For example, 300
    /// encodes as 0xAC 0x02 after its key byte, 0 is omitted, and any negative value takes ten
    /// bytes because it is sign-extended to 64 bits.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"CurrentExp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int CurrentExp {
      get { return _CurrentExp; }
      set { _CurrentExp = value; }
    }
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"TotalExp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int TotalExp {
      get { return _TotalExp; }
      set { _TotalExp = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ProKongfuFragmentInfo")]
  public class ProKongfuFragmentInfo : global::ProtoBuf.IExtensible {
    private int _KongfuId;
    /// <summary>
    /// Each KongfuFragment is written as its own length-delimited entry under tag 2, in list order.
    /// Entries that share an Index are not merged.
    /// </summary>
    private readonly global::System.Collections.Generic.List<KongfuFragment> _Fragment = new global::System.Collections.Generic.List<KongfuFragment>();
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"KongfuId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int KongfuId {
      get { return _KongfuId; }
      set { _KongfuId = value; }
    }
    [global::ProtoBuf.ProtoMember(2, Name=@"Fragment", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<KongfuFragment> Fragment {
      get { return _Fragment; }
    }
    /// <summary>
    /// This class is nested for C# scoping only. Its contract name KongfuFragment is what
    /// protobuf-net uses, and the enclosing class plays no part in its encoding.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"KongfuFragment")]
    public class KongfuFragment : global::ProtoBuf.IExtensible {
      private int _Index;
      private int _Num;
      /// <summary>
      /// The type puts no bound on Index and does not keep it unique within the parent list. Num is
      /// a signed int, so nothing stops a negative count from being encoded.
      /// </summary>
      [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Index", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
      [global::System.ComponentModel.DefaultValue(default(int))]
      public int Index {
        get { return _Index; }
        set { _Index = value; }
      }
      [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Num", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
      [global::System.ComponentModel.DefaultValue(default(int))]
      public int Num {
        get { return _Num; }
        set { _Num = value; }
      }
      private global::ProtoBuf.IExtension extensionObject;
      global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"KongfuListAck")]
  public class KongfuListAck : global::ProtoBuf.IExtensible {
    /// <summary>
    /// The list has no setter and is never null. Decoded records are appended in wire order, and an
    /// empty list encodes as zero bytes.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ProKongfuInfo> _Kongfu = new global::System.Collections.Generic.List<ProKongfuInfo>();
    [global::ProtoBuf.ProtoMember(1, Name=@"Kongfu", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProKongfuInfo> Kongfu {
      get { return _Kongfu; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"KongfuFragmentListReq")]
  public class KongfuFragmentListReq : global::ProtoBuf.IExtensible {
    /// <summary>
    /// The message has no fields, so an instance encodes to an empty body. Anything that tells it
    /// apart from other empty messages must come from outside that body.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"KongfuFragmentListAck")]
  public class KongfuFragmentListAck : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Fragment entries come first under tag 1 and the long comes under tag 2. protobuf-net reads
    /// the fields by tag, whatever order they arrive in.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ProKongfuFragmentInfo> _Fragment = new global::System.Collections.Generic.List<ProKongfuFragmentInfo>();
    private long _AvoidFightEndTime;
    [global::ProtoBuf.ProtoMember(1, Name=@"Fragment", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProKongfuFragmentInfo> Fragment {
      get { return _Fragment; }
    }
    /// <summary>
    /// AvoidFightEndTime is omitted when 0. A reader cannot tell an explicit zero from an absent
    /// value.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"AvoidFightEndTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long AvoidFightEndTime {
      get { return _AvoidFightEndTime; }
      set { _AvoidFightEndTime = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"KongfuFragmentUpdateNtf")]
  public class KongfuFragmentUpdateNtf : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Fragment is a single optional sub-message. Null is not written, and a message without tag 1
    /// reads back with Fragment left null, so receivers must check for it.
    /// </summary>
    private ProKongfuFragmentInfo _Fragment;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Fragment", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public ProKongfuFragmentInfo Fragment {
      get { return _Fragment; }
      set { _Fragment = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"KongfuFragmentCombineReq")]
  public class KongfuFragmentCombineReq : global::ProtoBuf.IExtensible {
    private int _KongfuId;
    /// <summary>
    /// The combine request names a kongfu by its int KongfuId rather than by an instance id.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"KongfuId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int KongfuId {
      get { return _KongfuId; }
      set { _KongfuId = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"KongfuFragmentCombineAck")]
  public class KongfuFragmentCombineAck : global::ProtoBuf.IExtensible {
    private int _Result;
    /// <summary>
    /// Result is required, so it is written even when it is 0. Any int fits, including codes that
    /// KongfuSetRetCode does not name.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"KongfuSetReq")]
  public class KongfuSetReq : global::ProtoBuf.IExtensible {
    private ulong _KongfuInsId;
    private uint _KongfuSlotIndex;
    private uint _BattleTeamSlotIndex;
    /// <summary>
    /// KongfuInsId is a ulong, the same type as ProKongfuInfo.InstanceId, and it sits at tag 1
    /// alongside two slot indexes.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"KongfuInsId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(ulong))]
    public ulong KongfuInsId {
      get { return _KongfuInsId; }
      set { _KongfuInsId = value; }
    }
    /// <summary>
    /// Tags are numbered per message. KongfuSlotIndex is tag 2 here but tag 1 in KongfuUnSetReq,
    /// and BattleTeamSlotIndex is 3 here but 2 there, so the two requests are not byte-compatible.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"KongfuSlotIndex", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint KongfuSlotIndex {
      get { return _KongfuSlotIndex; }
      set { _KongfuSlotIndex = value; }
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

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"KongfuSetAck")]
  public class KongfuSetAck : global::ProtoBuf.IExtensible {
    private int _Result;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"KongfuUnSetReq")]
  public class KongfuUnSetReq : global::ProtoBuf.IExtensible {
    private uint _KongfuSlotIndex;
    private uint _BattleTeamSlotIndex;
    /// <summary>
    /// A slot index of 0 is the default and is not written. Sending slot 0 and leaving the field
    /// out give identical bytes.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"KongfuSlotIndex", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint KongfuSlotIndex {
      get { return _KongfuSlotIndex; }
      set { _KongfuSlotIndex = value; }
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

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"KongfuUnSetAck")]
  public class KongfuUnSetAck : global::ProtoBuf.IExtensible {
    private int _Result;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"KongfuRemoveNtf")]
  public class KongfuRemoveNtf : global::ProtoBuf.IExtensible {
    /// <summary>
    /// IsPacked is not set, so each id is written with its own key. The ids [1, 2] become 0x08 0x01
    /// 0x08 0x02, and duplicate ids are kept as given.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ulong> _KongfuInstanceId = new global::System.Collections.Generic.List<ulong>();
    [global::ProtoBuf.ProtoMember(1, Name=@"KongfuInstanceId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public global::System.Collections.Generic.List<ulong> KongfuInstanceId {
      get { return _KongfuInstanceId; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"KongfuGetNtf")]
  public class KongfuGetNtf : global::ProtoBuf.IExtensible {
    /// <summary>
    /// This list is never null. Records are kept in wire order, with no de-duplication by
    /// InstanceId.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ProKongfuInfo> _Kongfus = new global::System.Collections.Generic.List<ProKongfuInfo>();
    [global::ProtoBuf.ProtoMember(1, Name=@"Kongfus", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProKongfuInfo> Kongfus {
      get { return _Kongfus; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"KongfuEnhanceReq")]
  public class KongfuEnhanceReq : global::ProtoBuf.IExtensible {
    private ulong _KongfuInsId;
    /// <summary>
    /// MaterialInsId keeps order and duplicates exactly as added. Each id is written unpacked under
    /// tag 2 with its own key.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ulong> _MaterialInsId = new global::System.Collections.Generic.List<ulong>();
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"KongfuInsId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(ulong))]
    public ulong KongfuInsId {
      get { return _KongfuInsId; }
      set { _KongfuInsId = value; }
    }
    [global::ProtoBuf.ProtoMember(2, Name=@"MaterialInsId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public global::System.Collections.Generic.List<ulong> MaterialInsId {
      get { return _MaterialInsId; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"KongfuEnhanceAck")]
  public class KongfuEnhanceAck : global::ProtoBuf.IExtensible {
    private int _Result;
    /// <summary>
    /// Kongfu is optional and is written only when non-null. If tag 2 is absent, a decoded ack has
    /// Kongfu null, so readers must check it before use.
    /// </summary>
    private ProKongfuInfo _Kongfu;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Kongfu", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public ProKongfuInfo Kongfu {
      get { return _Kongfu; }
      set { _Kongfu = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"KongfuReformReq")]
  public class KongfuReformReq : global::ProtoBuf.IExtensible {
    /// <summary>
    /// The reform request carries only the instance id. An id of 0 is omitted, and the reader gets
    /// 0 back.
    /// </summary>
    private ulong _KongfuInsId;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"KongfuInsId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(ulong))]
    public ulong KongfuInsId {
      get { return _KongfuInsId; }
      set { _KongfuInsId = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"KongfuReformAck")]
  public class KongfuReformAck : global::ProtoBuf.IExtensible {
    private int _Result;
    /// <summary>
    /// ReformLevel is the same type as ProKongfuInfo.ReformLevel. When Result is 0 alongside a
    /// ReformLevel of 0, the ack carries only the Result field on the wire.
    /// </summary>
    private uint _ReformLevel;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ReformLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint ReformLevel {
      get { return _ReformLevel; }
      set { _ReformLevel = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"KongfuDecomposeReq")]
  public class KongfuDecomposeReq : global::ProtoBuf.IExtensible {
    /// <summary>
    /// The whole batch of ids goes in one request, unpacked, in list order. Duplicates are not
    /// removed here.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ulong> _KongfuInsIdList = new global::System.Collections.Generic.List<ulong>();
    [global::ProtoBuf.ProtoMember(1, Name=@"KongfuInsIdList", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public global::System.Collections.Generic.List<ulong> KongfuInsIdList {
      get { return _KongfuInsIdList; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"KongfuDecomposeAck")]
  public class KongfuDecomposeAck : global::ProtoBuf.IExtensible {
    private int _Result;
    /// <summary>
    /// ItemGet is filled in the order entries were added. An empty list writes nothing under tag 2.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ProDropItemInfo> _ItemGet = new global::System.Collections.Generic.List<ProDropItemInfo>();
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
  /// Result of KongfuSetAck.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"KongfuSetRetCode")]
  public enum KongfuSetRetCode
  {
    /// <summary>
    /// This is the only named code. The ack's Result is a plain int, so casting a nonzero code to
    /// this enum yields an unnamed value rather than an error.
    /// </summary>
    [global::ProtoBuf.ProtoEnum(Name=@"KONGFU_SET_SUCCEED", Value=0)]
    KONGFU_SET_SUCCEED = 0,
  }

}

#pragma warning restore 1591
