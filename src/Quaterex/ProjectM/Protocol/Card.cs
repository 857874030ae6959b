#pragma warning disable 1591

namespace Quaterex.ProjectM.Protocol {
  /// <summary>
  /// The contract Name appears only in schema and type naming. The protobuf wire format carries
  /// field numbers and never names, so renaming this class or its properties leaves the bytes
  /// unchanged, while renumbering a member breaks every peer.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ProCardInfo")]
  public class ProCardInfo : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Backing fields start at their CLR defaults (0 and false), which match the DefaultValue
    /// attributes below. A field absent from the stream therefore reads back as exactly the value
    /// it would have had if it had been sent as zero.
    /// </summary>
    private ulong _InstanceId;
    private int _CardId;
    private int _Level;
    private int _Exp;
    private int _EvolutionLevel;
    private int _OverFlyLevel;
    private bool _IsLock;
    /// <summary>
    /// Field 1 with varint wire type gives the key byte 0x08. TwosComplement means a plain varint,
    /// so an InstanceId of 300 encodes as 0x08 0xAC 0x02, three bytes in all. Since the field is
    /// not required and DefaultValue is 0, an id of 0 is not written at all.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"InstanceId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(ulong))]
    public ulong InstanceId {
      get { return _InstanceId; }
      set { _InstanceId = value; }
    }
    /// <summary>
    /// CardId is an int with TwosComplement, so a negative value is sign-extended and always costs
    /// ten varint bytes, while 0 is skipped. CardId is an int and InstanceId a ulong, so the two
    /// cannot be used in place of each other without conversion.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"CardId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int CardId {
      get { return _CardId; }
      set { _CardId = value; }
    }
    /// <summary>
    /// Level, Exp, EvolutionLevel and OverFlyLevel follow the same rule as CardId. Each is omitted
    /// when zero, so a receiver cannot tell a card at level 0 from a message that never set Level.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"Level", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int Level {
      get { return _Level; }
      set { _Level = value; }
    }
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"Exp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int Exp {
      get { return _Exp; }
      set { _Exp = value; }
    }
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"EvolutionLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int EvolutionLevel {
      get { return _EvolutionLevel; }
      set { _EvolutionLevel = value; }
    }
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"OverFlyLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int OverFlyLevel {
      get { return _OverFlyLevel; }
      set { _OverFlyLevel = value; }
    }
    /// <summary>
    /// A bool with DataFormat.Default is a one-byte varint, 0 or 1, under key 0x38 for field 7.
    /// Because false equals the declared default, only a locked card adds these two bytes to the
    /// record.
    /// </summary>
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"IsLock", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool IsLock {
      get { return _IsLock; }
      set { _IsLock = value; }
    }
    /// <summary>
    /// Holds the buffer of fields this contract does not know. It stays null until protobuf-net
    /// asks for it with createIfMissing set to true.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    /// <summary>
    /// Explicit interface implementation, so the extension buffer is reachable only through
    /// IExtensible. Extensible.GetExtensionObject allocates a buffer into the ref field when it is
    /// null and createIfMissing is true, and otherwise returns the current value, which may be
    /// null. Unknown field numbers met while reading are kept there and written out again on
    /// serialization, so a newer peer's extra fields survive a round trip through this class.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ProCardDetailInfo")]
  public class ProCardDetailInfo : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Card is a reference with no DefaultValue. It stays null unless it is set or field 1 appears
    /// in the stream, and a null Card is simply not written, so readers must expect null here.
    /// </summary>
    private ProCardInfo _Card;
    /// <summary>
    /// Each repeated member is a readonly list created with the object and exposed through a getter
    /// only. The list is therefore never null, and protobuf-net adds decoded items into this same
    /// instance instead of replacing it.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ProEquipInfo> _Equip = new global::System.Collections.Generic.List<ProEquipInfo>();
    private readonly global::System.Collections.Generic.List<ProKongfuInfo> _Kongfu = new global::System.Collections.Generic.List<ProKongfuInfo>();
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Card", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public ProCardInfo Card {
      get { return _Card; }
      set { _Card = value; }
    }
    /// <summary>
    /// The lists carry no IsPacked flag, so each element is written as its own length-delimited
    /// field 2 entry, key 0x12. An empty list writes nothing, and element order on the wire matches
    /// list order.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, Name=@"Equip", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProEquipInfo> Equip {
      get { return _Equip; }
    }
    [global::ProtoBuf.ProtoMember(3, Name=@"Kongfu", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProKongfuInfo> Kongfu {
      get { return _Kongfu; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ProCardFragmentInfo")]
  public class ProCardFragmentInfo : global::ProtoBuf.IExtensible {
    private int _CardId;
    /// <summary>
    /// CollectCount is a uint varint. A count of 0 is omitted, and the largest value, 4294967295,
    /// takes five bytes.
    /// </summary>
    private uint _CollectCount;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"CardId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int CardId {
      get { return _CardId; }
      set { _CardId = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"CollectCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint CollectCount {
      get { return _CollectCount; }
      set { _CollectCount = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ProBattleSlotInfo")]
  public class ProBattleSlotInfo : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Index is a uint that is omitted when 0, so a slot at index 0 and a slot whose Index was
    /// never set encode identically.
    /// </summary>
    private uint _Index;
    /// <summary>
    /// Card embeds a whole ProCardDetailInfo as a length-delimited sub-message. The slot's size
    /// therefore grows with that card's Equip and Kongfu counts, and it is null when field 2 is
    /// absent.
    /// </summary>
    private ProCardDetailInfo _Card;
    /// <summary>
    /// Grid is another nested message, field 3, key 0x1A. It is null unless set or read, and a null
    /// Grid adds no bytes.
    /// </summary>
    private ProVector2D _Grid;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Index", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint Index {
      get { return _Index; }
      set { _Index = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Card", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public ProCardDetailInfo Card {
      get { return _Card; }
      set { _Card = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"Grid", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public ProVector2D Grid {
      get { return _Grid; }
      set { _Grid = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"CardsListAck")]
  public class CardsListAck : global::ProtoBuf.IExtensible {
    /// <summary>
    /// A list of full ProCardInfo records, each written as a separate field 1 entry. An empty list
    /// yields a zero-length message, which deserializes back to an object with an empty Cards list.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ProCardInfo> _Cards = new global::System.Collections.Generic.List<ProCardInfo>();
    [global::ProtoBuf.ProtoMember(1, Name=@"Cards", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProCardInfo> Cards {
      get { return _Cards; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"CardFragmentsInfoAck")]
  public class CardFragmentsInfoAck : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Holds fragment records one per entry. Nothing in the contract prevents two entries with the
    /// same CardId, so any merging of duplicates happens outside this type.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ProCardFragmentInfo> _Fragment = new global::System.Collections.Generic.List<ProCardFragmentInfo>();
    [global::ProtoBuf.ProtoMember(1, Name=@"Fragment", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProCardFragmentInfo> Fragment {
      get { return _Fragment; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"CardRemoveNtf")]
  public class CardRemoveNtf : global::ProtoBuf.IExtensible {
    /// <summary>
    /// An unpacked repeated ulong: each id is written as its own key 0x08 followed by a varint.
    /// Three ids of 1, 2 and 3 cost six bytes: 08 01 08 02 08 03. Duplicates in the list are kept
    /// and sent as they are.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ulong> _CardInstanceId = new global::System.Collections.Generic.List<ulong>();
    [global::ProtoBuf.ProtoMember(1, Name=@"CardInstanceId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public global::System.Collections.Generic.List<ulong> CardInstanceId {
      get { return _CardInstanceId; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"CardGetNtf")]
  public class CardGetNtf : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Same element type and field number as CardsListAck.Cards. The bytes of one message therefore
    /// parse as the other, and only the surrounding dispatch decides which class is used.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ProCardInfo> _Cards = new global::System.Collections.Generic.List<ProCardInfo>();
    [global::ProtoBuf.ProtoMember(1, Name=@"Cards", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProCardInfo> Cards {
      get { return _Cards; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"CardExpNtf")]
  public class CardExpNtf : global::ProtoBuf.IExtensible {
    /// <summary>
    /// CardInstanceId, Exp and Level are all optional varints that are dropped when zero. A
    /// notification that changes only Exp still carries the id, unless that id is 0.
    /// </summary>
    private ulong _CardInstanceId;
    private int _Exp;
    private int _Level;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"CardInstanceId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(ulong))]
    public ulong CardInstanceId {
      get { return _CardInstanceId; }
      set { _CardInstanceId = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Exp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int Exp {
      get { return _Exp; }
      set { _Exp = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"Level", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int Level {
      get { return _Level; }
      set { _Level = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"CardSellReq")]
  public class CardSellReq : global::ProtoBuf.IExtensible {
    /// <summary>
    /// The instance ids, one unpacked varint entry each. An empty list produces an empty message
    /// body.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ulong> _CardInstanceId = new global::System.Collections.Generic.List<ulong>();
    [global::ProtoBuf.ProtoMember(1, Name=@"CardInstanceId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public global::System.Collections.Generic.List<ulong> CardInstanceId {
      get { return _CardInstanceId; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"CardSellAck")]
  public class CardSellAck : global::ProtoBuf.IExtensible {
    /// <summary>
    /// This acknowledgement has only the ItemGet list and, unlike CardEnhanceAck or
    /// CardSacrificeAck, no Result field. An empty ItemGet and an absent one decode the same way.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ProDropItemInfo> _ItemGet = new global::System.Collections.Generic.List<ProDropItemInfo>();
    [global::ProtoBuf.ProtoMember(1, Name=@"ItemGet", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProDropItemInfo> ItemGet {
      get { return _ItemGet; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"CardSetLockReq")]
  public class CardSetLockReq : global::ProtoBuf.IExtensible {
    /// <summary>
    /// CardSetLockReq and CardSetLockAck declare the same two fields with the same numbers, types
    /// and formats, so their encodings are byte-for-byte interchangeable.
    /// </summary>
    private ulong _InstanceId;
    /// <summary>
    /// IsLock false is omitted on the wire. A request to unlock instance 5 therefore encodes as
    /// just 0x08 0x05.
    /// </summary>
    private bool _IsLock;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"InstanceId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(ulong))]
    public ulong InstanceId {
      get { return _InstanceId; }
      set { _InstanceId = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"IsLock", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool IsLock {
      get { return _IsLock; }
      set { _IsLock = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"CardSetLockAck")]
  public class CardSetLockAck : global::ProtoBuf.IExtensible {
    private ulong _InstanceId;
    /// <summary>
    /// As in the request, an acknowledgement reporting IsLock false carries only the id, so the
    /// receiver relies on the default false.
    /// </summary>
    private bool _IsLock;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"InstanceId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(ulong))]
    public ulong InstanceId {
      get { return _InstanceId; }
      set { _InstanceId = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"IsLock", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool IsLock {
      get { return _IsLock; }
      set { _IsLock = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"CardFragmentUpdateNtf")]
  public class CardFragmentUpdateNtf : global::ProtoBuf.IExtensible {
    /// <summary>
    /// A single nested fragment record rather than a list. It stays null when field 1 is missing,
    /// so readers must test it before use.
    /// </summary>
    private ProCardFragmentInfo _Fragment;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Fragment", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public ProCardFragmentInfo Fragment {
      get { return _Fragment; }
      set { _Fragment = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"CardFragmentCombineReq")]
  public class CardFragmentCombineReq : global::ProtoBuf.IExtensible {
    /// <summary>
    /// FragmentCardId is an int, typed like ProCardInfo.CardId rather than like the ulong instance
    /// ids, and it is omitted when 0.
    /// </summary>
    private int _FragmentCardId;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"FragmentCardId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int FragmentCardId {
      get { return _FragmentCardId; }
      set { _FragmentCardId = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"CardFragmentCombineAck")]
  public class CardFragmentCombineAck : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Declares no fields. It serializes to zero bytes unless extension data was captured while
    /// reading, in which case that data is written back.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"CardEnhanceReq")]
  public class CardEnhanceReq : global::ProtoBuf.IExtensible {
    private ulong _CardInstanceId;
    /// <summary>
    /// IsContinuous is omitted when false, so the smallest request for instance 1 is two bytes,
    /// 0x08 0x01.
    /// </summary>
    private bool _IsContinuous;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"CardInstanceId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(ulong))]
    public ulong CardInstanceId {
      get { return _CardInstanceId; }
      set { _CardInstanceId = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"IsContinuous", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool IsContinuous {
      get { return _IsContinuous; }
      set { _IsContinuous = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"CardEnhanceAck")]
  public class CardEnhanceAck : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Result is the one field in this class that is always sent.
    /// </summary>
    private int _Result;
    private ulong _CardInstanceId;
    private int _Level;
    private int _Exp;
    private int _LegacyPoint;
    /// <summary>
    /// IsRequired = true, and there is no DefaultValue, so Result is written even when it is 0. A
    /// Result of 0 still costs 0x08 0x00 on the wire, while every other field here is dropped at
    /// zero.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"CardInstanceId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(ulong))]
    public ulong CardInstanceId {
      get { return _CardInstanceId; }
      set { _CardInstanceId = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"Level", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int Level {
      get { return _Level; }
      set { _Level = value; }
    }
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"Exp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int Exp {
      get { return _Exp; }
      set { _Exp = value; }
    }
    /// <summary>
    /// LegacyPoint is field 5, an optional int varint that is skipped when 0.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"LegacyPoint", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int LegacyPoint {
      get { return _LegacyPoint; }
      set { _LegacyPoint = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"CardEvolutionReq")]
  public class CardEvolutionReq : global::ProtoBuf.IExtensible {
    private ulong _CardInstanceId;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"CardInstanceId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(ulong))]
    public ulong CardInstanceId {
      get { return _CardInstanceId; }
      set { _CardInstanceId = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"CardEvolutionAck")]
  public class CardEvolutionAck : global::ProtoBuf.IExtensible {
    private int _Result;
    private ulong _CardInstanceId;
    /// <summary>
    /// EvolutionLevel is optional, so an acknowledgement reporting level 0 carries only Result and,
    /// if it is nonzero, CardInstanceId.
    /// </summary>
    private int _EvolutionLevel;
    /// <summary>
    /// As in CardEnhanceAck, Result is required and is always emitted, zero included.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"CardInstanceId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(ulong))]
    public ulong CardInstanceId {
      get { return _CardInstanceId; }
      set { _CardInstanceId = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"EvolutionLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int EvolutionLevel {
      get { return _EvolutionLevel; }
      set { _EvolutionLevel = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"CardSacrificeReq")]
  public class CardSacrificeReq : global::ProtoBuf.IExtensible {
    /// <summary>
    /// The list of ulong ids, unpacked, one key and one varint per entry. An empty request body is
    /// valid at the wire level.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ulong> _CardInstanceId = new global::System.Collections.Generic.List<ulong>();
    [global::ProtoBuf.ProtoMember(1, Name=@"CardInstanceId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public global::System.Collections.Generic.List<ulong> CardInstanceId {
      get { return _CardInstanceId; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"CardSacrificeAck")]
  public class CardSacrificeAck : global::ProtoBuf.IExtensible {
    private int _Result;
    /// <summary>
    /// The ItemGet list starts empty and is appended to during deserialization. It sits beside the
    /// required Result, so a reader can get a Result with no items.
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

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"CardRebornReq")]
  public class CardRebornReq : global::ProtoBuf.IExtensible {
    private ulong _CardInstanceId;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"CardInstanceId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(ulong))]
    public ulong CardInstanceId {
      get { return _CardInstanceId; }
      set { _CardInstanceId = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"CardRebornAck")]
  public class CardRebornAck : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Result and ItemGet take fields 1 and 2. The card values that follow take fields 3 to 7, in
    /// the order their properties are declared.
    /// </summary>
    private int _Result;
    private readonly global::System.Collections.Generic.List<ProDropItemInfo> _ItemGet = new global::System.Collections.Generic.List<ProDropItemInfo>();
    private ulong _CardInstanceId;
    private int _Level;
    private int _Exp;
    private int _EvolutionLevel;
    private int _OverFlyLevel;
    /// <summary>
    /// Required, so Result is always present, even when its value is 0.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    /// <summary>
    /// An unpacked repeated message field, key 0x12 for each item. Items keep the order in which
    /// they were added.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, Name=@"ItemGet", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProDropItemInfo> ItemGet {
      get { return _ItemGet; }
    }
    /// <summary>
    /// Fields 3 to 7 are optional and vanish when 0. A message whose Level, Exp, EvolutionLevel and
    /// OverFlyLevel are all zero shrinks to Result, ItemGet and the id.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"CardInstanceId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(ulong))]
    public ulong CardInstanceId {
      get { return _CardInstanceId; }
      set { _CardInstanceId = value; }
    }
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"Level", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int Level {
      get { return _Level; }
      set { _Level = value; }
    }
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"Exp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int Exp {
      get { return _Exp; }
      set { _Exp = value; }
    }
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"EvolutionLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int EvolutionLevel {
      get { return _EvolutionLevel; }
      set { _EvolutionLevel = value; }
    }
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"OverFlyLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int OverFlyLevel {
      get { return _OverFlyLevel; }
      set { _OverFlyLevel = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"CardOverFlyReq")]
  public class CardOverFlyReq : global::ProtoBuf.IExtensible {
    private ulong _CardInstanceId;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"CardInstanceId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(ulong))]
    public ulong CardInstanceId {
      get { return _CardInstanceId; }
      set { _CardInstanceId = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"CardOverFlyAck")]
  public class CardOverFlyAck : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Result is required. CardInstanceId and OverFlyLevel are optional and are omitted when zero.
    /// </summary>
    private int _Result;
    private ulong _CardInstanceId;
    private int _OverFlyLevel;
    /// <summary>
    /// Written even when 0, like every other Result in this namespace.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"CardInstanceId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(ulong))]
    public ulong CardInstanceId {
      get { return _CardInstanceId; }
      set { _CardInstanceId = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"OverFlyLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int OverFlyLevel {
      get { return _OverFlyLevel; }
      set { _OverFlyLevel = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"CardBattleTeamInfoAck")]
  public class CardBattleTeamInfoAck : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Each entry is a full ProBattleSlotInfo, which nests a ProCardDetailInfo and a ProVector2D.
    /// The message size scales with the slot count times each card's equipment and kongfu lists.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ProBattleSlotInfo> _Cards = new global::System.Collections.Generic.List<ProBattleSlotInfo>();
    [global::ProtoBuf.ProtoMember(1, Name=@"Cards", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProBattleSlotInfo> Cards {
      get { return _Cards; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"BattleTeamChangeCardReq")]
  public class BattleTeamChangeCardReq : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Index is a uint and the two instance ids are ulongs. Any of the three that is 0 is left out
    /// of the encoding.
    /// </summary>
    private uint _Index;
    private ulong _LeaveCardInstanceId;
    private ulong _EnterCardInstanceId;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Index", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint Index {
      get { return _Index; }
      set { _Index = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"LeaveCardInstanceId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(ulong))]
    public ulong LeaveCardInstanceId {
      get { return _LeaveCardInstanceId; }
      set { _LeaveCardInstanceId = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"EnterCardInstanceId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(ulong))]
    public ulong EnterCardInstanceId {
      get { return _EnterCardInstanceId; }
      set { _EnterCardInstanceId = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"BattleTeamChangeAck")]
  public class BattleTeamChangeAck : global::ProtoBuf.IExtensible {
    private int _Result;
    /// <summary>
    /// A message that carries nothing but a required Result, so it always encodes to at least the
    /// two bytes 0x08 and a varint.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"CardEmbattleReq")]
  public class CardEmbattleReq : global::ProtoBuf.IExtensible {
    /// <summary>
    /// CardInstanceId, BattleTeamIndex and CardGrid are three independent repeated fields. Nothing
    /// in this type ties their lengths or pairs their entries, so lists of 3, 2 and 0 items
    /// serialize without complaint, and any index-by-index pairing is up to the code that fills and
    /// reads them.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ulong> _CardInstanceId = new global::System.Collections.Generic.List<ulong>();
    /// <summary>
    /// A repeated uint, unpacked, written as one key 0x10 plus a varint for each entry.
    /// </summary>
    private readonly global::System.Collections.Generic.List<uint> _BattleTeamIndex = new global::System.Collections.Generic.List<uint>();
    /// <summary>
    /// A repeated nested message, key 0x1A for each entry. Each grid is written length-delimited in
    /// list order.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ProVector2D> _CardGrid = new global::System.Collections.Generic.List<ProVector2D>();
    [global::ProtoBuf.ProtoMember(1, Name=@"CardInstanceId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public global::System.Collections.Generic.List<ulong> CardInstanceId {
      get { return _CardInstanceId; }
    }
    [global::ProtoBuf.ProtoMember(2, Name=@"BattleTeamIndex", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public global::System.Collections.Generic.List<uint> BattleTeamIndex {
      get { return _BattleTeamIndex; }
    }
    [global::ProtoBuf.ProtoMember(3, Name=@"CardGrid", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProVector2D> CardGrid {
      get { return _CardGrid; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"CardEmbattleAck")]
  public class CardEmbattleAck : global::ProtoBuf.IExtensible {
    private int _Result;
    /// <summary>
    /// Required, so a reader always finds Result, even when it is 0.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

}

#pragma warning restore 1591
