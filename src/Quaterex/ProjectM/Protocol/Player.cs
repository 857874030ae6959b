/*
 * Defines the protobuf-net message contracts for player state. PlayerInfoAck is a large snapshot,
 * and several smaller notifications repeat subsets of its values under different tag numbers. The
 * remaining types are requests and acks for renaming, buying strength or energy, guide progress,
 * coupon codes and gallery contents. Each ack carries a required Result under tag 1, written even
 * when 0. Optional scalars equal to their defaults are omitted, so a reader cannot tell an
 * explicit zero or "" from an absent field. Each class keeps undeclared tags in a lazily created
 * extension object.
 */
#pragma warning disable 1591

namespace Quaterex.ProjectM.Protocol {
  /// <summary>
  /// Declares no fields; serialized it is zero bytes plus any kept extension data.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PlayerInfoReq")]
  public class PlayerInfoReq : global::ProtoBuf.IExtensible {
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Sixteen tagged fields, of which only Result is required. A snapshot with Level 0 and Name ""
  /// carries neither field, and the receiver sees the initializers, 0 and "".
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PlayerInfoAck")]
  public class PlayerInfoAck : global::ProtoBuf.IExtensible {
    private int _Result;
    private long _ServerCurrentTime;
    private string _Name = "";
    private int _Level;
    private int _Exp;
    private int _Strength;
    private int _Energy;
    private int _FightPower;
    private int _GameMoney;
    private int _GoldMoney;
    private int _LegacyPoint;
    private int _VIPLevel;
    private int _StrengthCountdown;
    private int _EnergyCountdown;
    private int _LastUserGuideId;
    private string _ServerDNName = "";
    /// <summary>
    /// Written even when 0 because IsRequired is true. Every other member of this class is dropped
    /// when it equals its DefaultValue.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    /// <summary>
    /// A 64-bit varint whose unit this type does not fix. When it is 0 it is omitted, and the
    /// reader sees 0.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ServerCurrentTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long ServerCurrentTime {
      get { return _ServerCurrentTime; }
      set { _ServerCurrentTime = value; }
    }
    /// <summary>
    /// Null is accepted by the setter but not written, so a reader gets "" instead.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string Name {
      get { return _Name; }
      set { _Name = value; }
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
    /// <summary>
    /// Tags 6, 7, 13 and 14 here hold the values that PlayerStrengthEnergyNtf puts under tags 1 to
    /// 4. Copy between the two types by property, never by tag number.
    /// </summary>
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"Strength", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int Strength {
      get { return _Strength; }
      set { _Strength = value; }
    }
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"Energy", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int Energy {
      get { return _Energy; }
      set { _Energy = value; }
    }
    [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"FightPower", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int FightPower {
      get { return _FightPower; }
      set { _FightPower = value; }
    }
    /// <summary>
    /// Non-negative ints stay compact: GameMoney 150 is key byte 0x48 followed by 0x96 0x01. Any
    /// negative value takes ten bytes, because TwosComplement sign-extends to 64 bits.
    /// </summary>
    [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"GameMoney", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int GameMoney {
      get { return _GameMoney; }
      set { _GameMoney = value; }
    }
    [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"GoldMoney", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int GoldMoney {
      get { return _GoldMoney; }
      set { _GoldMoney = value; }
    }
    [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"LegacyPoint", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int LegacyPoint {
      get { return _LegacyPoint; }
      set { _LegacyPoint = value; }
    }
    [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"VIPLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int VIPLevel {
      get { return _VIPLevel; }
      set { _VIPLevel = value; }
    }
    [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name=@"StrengthCountdown", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int StrengthCountdown {
      get { return _StrengthCountdown; }
      set { _StrengthCountdown = value; }
    }
    [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name=@"EnergyCountdown", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int EnergyCountdown {
      get { return _EnergyCountdown; }
      set { _EnergyCountdown = value; }
    }
    /// <summary>
    /// Tag 15 is the last number whose key fits in one byte, 0x78 for a varint.
    /// </summary>
    [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name=@"LastUserGuideId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int LastUserGuideId {
      get { return _LastUserGuideId; }
      set { _LastUserGuideId = value; }
    }
    /// <summary>
    /// Tag 16 needs a two-byte key, 0x82 0x01 for a length-delimited string. Adding fields past 15
    /// costs one extra byte each.
    /// </summary>
    [global::ProtoBuf.ProtoMember(16, IsRequired = false, Name=@"ServerDNName", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string ServerDNName {
      get { return _ServerDNName; }
      set { _ServerDNName = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Declares no fields; only the message type is conveyed.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PlayerInitEndNtf")]
  public class PlayerInitEndNtf : global::ProtoBuf.IExtensible {
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PlayerExpNtf")]
  public class PlayerExpNtf : global::ProtoBuf.IExtensible {
    private uint _CurrentLevel;
    private int _Exp;
    /// <summary>
    /// Unsigned here, while PlayerInfoAck.Level is int, so moving a value between them needs a
    /// cast. A level of 10 encodes as 0x08 0x0A in both, since the varint bytes match for values up
    /// to int.MaxValue.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"CurrentLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint CurrentLevel {
      get { return _CurrentLevel; }
      set { _CurrentLevel = value; }
    }
    /// <summary>
    /// Same property name as PlayerInfoAck.Exp but tag 2 instead of 5, so the tag alone does not
    /// identify the value across types.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Exp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int Exp {
      get { return _Exp; }
      set { _Exp = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Six int fields, and each one equal to 0 is left out. A notification where everything is zero
  /// serializes to zero bytes, the same as an empty message.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PlayerStrengthEnergyNtf")]
  public class PlayerStrengthEnergyNtf : global::ProtoBuf.IExtensible {
    private int _Strength;
    private int _Energy;
    private int _StrengthCountdown;
    private int _EnergyCountdown;
    private int _StrengthSupplementCount;
    private int _EnergySupplementCount;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Strength", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int Strength {
      get { return _Strength; }
      set { _Strength = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Energy", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int Energy {
      get { return _Energy; }
      set { _Energy = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"StrengthCountdown", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int StrengthCountdown {
      get { return _StrengthCountdown; }
      set { _StrengthCountdown = value; }
    }
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"EnergyCountdown", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int EnergyCountdown {
      get { return _EnergyCountdown; }
      set { _EnergyCountdown = value; }
    }
    /// <summary>
    /// Tags 5 and 6 have no counterpart in PlayerInfoAck, so these counts appear only in this
    /// message.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"StrengthSupplementCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int StrengthSupplementCount {
      get { return _StrengthSupplementCount; }
      set { _StrengthSupplementCount = value; }
    }
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"EnergySupplementCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int EnergySupplementCount {
      get { return _EnergySupplementCount; }
      set { _EnergySupplementCount = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Tags 1 and 2 hold the values that PlayerInfoAck keeps under tags 9 and 10. A balance of 0 is
  /// omitted yet reads back as 0, so a receiver that assigns both properties still applies the
  /// zero.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PlayerMoneyInfoNtf")]
  public class PlayerMoneyInfoNtf : global::ProtoBuf.IExtensible {
    private int _CurrentGameMoney;
    private int _CurrentGoldMoney;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"CurrentGameMoney", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int CurrentGameMoney {
      get { return _CurrentGameMoney; }
      set { _CurrentGameMoney = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"CurrentGoldMoney", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int CurrentGoldMoney {
      get { return _CurrentGoldMoney; }
      set { _CurrentGoldMoney = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PlayerLegacyPointNtf")]
  public class PlayerLegacyPointNtf : global::ProtoBuf.IExtensible {
    private int _LegacyPoint;
    /// <summary>
    /// PlayerInfoAck carries the same value under tag 11. An omitted field reads as 0.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"LegacyPoint", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int LegacyPoint {
      get { return _LegacyPoint; }
      set { _LegacyPoint = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PlayerCurrencyInfoNtf")]
  public class PlayerCurrencyInfoNtf : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Getter-only list that protobuf-net fills by appending decoded ProCurrencyInfo entries in
    /// wire order. Reusing an instance for a second read keeps the earlier entries.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ProCurrencyInfo> _Currency = new global::System.Collections.Generic.List<ProCurrencyInfo>();
    [global::ProtoBuf.ProtoMember(1, Name=@"Currency", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProCurrencyInfo> Currency {
      get { return _Currency; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PlayerNameChangeReq")]
  public class PlayerNameChangeReq : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Sent as length-prefixed UTF-8 with no length or character checks in this type. An empty name
    /// is not written at all.
    /// </summary>
    private string _Name = "";
    private bool _NeedItem;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string Name {
      get { return _Name; }
      set { _Name = value; }
    }
    /// <summary>
    /// False is omitted. A request with NeedItem false and Name "" serializes to zero bytes.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"NeedItem", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool NeedItem {
      get { return _NeedItem; }
      set { _NeedItem = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PlayerNameChangeAck")]
  public class PlayerNameChangeAck : global::ProtoBuf.IExtensible {
    private int _Result;
    /// <summary>
    /// Optional, so "" is not sent, and a reader sees "" whether or not tag 2 was present.
    /// </summary>
    private string _NewName = "";
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"NewName", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string NewName {
      get { return _NewName; }
      set { _NewName = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// With both flags false the body is empty. With only BuyStrength true it is 0x08 0x01, and with
  /// both true it is 0x08 0x01 0x10 0x01.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"StrengthEnergySupplementReq")]
  public class StrengthEnergySupplementReq : global::ProtoBuf.IExtensible {
    private bool _BuyStrength;
    private bool _BuyEnergy;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"BuyStrength", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool BuyStrength {
      get { return _BuyStrength; }
      set { _BuyStrength = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"BuyEnergy", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool BuyEnergy {
      get { return _BuyEnergy; }
      set { _BuyEnergy = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"StrengthEnergySupplementAck")]
  public class StrengthEnergySupplementAck : global::ProtoBuf.IExtensible {
    private int _Result;
    /// <summary>
    /// Required, so a 0 result is still written as 0x08 0x00.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"UserGuideReq")]
  public class UserGuideReq : global::ProtoBuf.IExtensible {
    private int _UserGuideId;
    /// <summary>
    /// An id of 0 is not written and reads back as 0, the same as an omitted field.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"UserGuideId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int UserGuideId {
      get { return _UserGuideId; }
      set { _UserGuideId = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"UserGuideAck")]
  public class UserGuideAck : global::ProtoBuf.IExtensible {
    private int _Result;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"CouponExchangeReq")]
  public class CouponExchangeReq : global::ProtoBuf.IExtensible {
    private string _Code = "";
    /// <summary>
    /// The code travels as raw UTF-8 text; this type neither trims nor validates it. An empty code
    /// is omitted.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Code", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string Code {
      get { return _Code; }
      set { _Code = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"CouponExchangeAck")]
  public class CouponExchangeAck : global::ProtoBuf.IExtensible {
    private int _Result;
    /// <summary>
    /// Required tag 1 and the only field, so the message is the result code plus any kept extension
    /// data.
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
  /// Declares no fields; the message type alone is sent.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GalleryInfoReq")]
  public class GalleryInfoReq : global::ProtoBuf.IExtensible {
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GalleryInfoAck")]
  public class GalleryInfoAck : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Three getter-only int lists that protobuf-net appends to while reading. Duplicates and order
    /// are kept as received.
    /// </summary>
    private readonly global::System.Collections.Generic.List<int> _Cards = new global::System.Collections.Generic.List<int>();
    private readonly global::System.Collections.Generic.List<int> _Kongfu = new global::System.Collections.Generic.List<int>();
    private readonly global::System.Collections.Generic.List<int> _Equips = new global::System.Collections.Generic.List<int>();
    /// <summary>
    /// Not packed, so each element has its own key: Cards [5, 7] encodes as 0x08 0x05 0x08 0x07. An
    /// empty list writes nothing.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, Name=@"Cards", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public global::System.Collections.Generic.List<int> Cards {
      get { return _Cards; }
    }
    [global::ProtoBuf.ProtoMember(2, Name=@"Kongfu", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public global::System.Collections.Generic.List<int> Kongfu {
      get { return _Kongfu; }
    }
    /// <summary>
    /// Tag 3 follows the same unpacked layout, with key byte 0x18 before each value.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, Name=@"Equips", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public global::System.Collections.Generic.List<int> Equips {
      get { return _Equips; }
    }
    /// <summary>
    /// Stores tags this class does not declare, created only when GetExtensionObject is called with
    /// createIfMissing true.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

}

#pragma warning restore 1591
