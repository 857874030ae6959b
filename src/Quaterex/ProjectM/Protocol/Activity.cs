#pragma warning disable 1591

namespace Quaterex.ProjectM.Protocol {
  /// <summary>
  /// A shared ranking row, used as the element type of the RankList in both gacha acks.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ProScoreRank")]
  public class ProScoreRank : global::ProtoBuf.IExtensible {
    /// <summary>
    /// The backing fields start at the type defaults that the DefaultValue attributes repeat, so an
    /// object read from a message that lacks a field holds that default.
    /// </summary>
    private int _Rank;
    /// <summary>
    /// Starts as the empty string, not null, matching DefaultValue("") below; a message without tag
    /// 2 leaves Name as "".
    /// </summary>
    private string _Name = "";
    private int _Score;
    /// <summary>
    /// TwosComplement writes a plain varint: key byte 8 (1 &lt;&lt; 3, wire type 0), then the
    /// value, so Rank 300 goes out as 8, 172, 2. A negative value takes ten bytes.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Rank", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int Rank {
      get { return _Rank; }
      set { _Rank = value; }
    }
    /// <summary>
    /// The default format for a string is length-delimited UTF-8 under key 18 (2 &lt;&lt; 3 | 2);
    /// with IsRequired false and default "", an empty Name is not written at all.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string Name {
      get { return _Name; }
      set { _Name = value; }
    }
    /// <summary>
    /// Score sits at tag 3 with key byte 24; a Score of 0 equals its DefaultValue and is left out
    /// of the encoded message.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"Score", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int Score {
      get { return _Score; }
      set { _Score = value; }
    }
    /// <summary>
    /// Holds fields whose tags this class does not declare, so they survive a read followed by a
    /// re-write; it is created only when asked with createIfMissing true.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    /// <summary>
    /// An explicit interface implementation, so the extension store is reachable only through
    /// IExtensible and not as a public member.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Has no fields, so its body encodes to zero bytes and only the message type says what is asked.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MesshallInfoReq")]
  public class MesshallInfoReq : global::ProtoBuf.IExtensible {
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Both flags default to false, so a false flag is not written and reads back as false; a reader
  /// cannot tell a false flag from an absent one.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MesshallInfoAck")]
  public class MesshallInfoAck : global::ProtoBuf.IExtensible {
    private bool _FinishedLunch;
    private bool _FinishedSupper;
    /// <summary>
    /// The default format for bool is a 0 or 1 varint, so FinishedLunch true at tag 1 encodes as
    /// the two bytes 8, 1.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"FinishedLunch", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool FinishedLunch {
      get { return _FinishedLunch; }
      set { _FinishedLunch = value; }
    }
    /// <summary>
    /// Tag 2, key byte 16; each of the two flags is written or skipped on its own.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"FinishedSupper", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool FinishedSupper {
      get { return _FinishedSupper; }
      set { _FinishedSupper = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// The only field is a bool at tag 1; with IsLunch false the body is empty, because the default
  /// is not written.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MesshallMealReq")]
  public class MesshallMealReq : global::ProtoBuf.IExtensible {
    private bool _IsLunch;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"IsLunch", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool IsLunch {
      get { return _IsLunch; }
      set { _IsLunch = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Result is required, so it has no DefaultValue and is written even when 0; the three flags
  /// after it are optional and left out when false.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MesshallMealAck")]
  public class MesshallMealAck : global::ProtoBuf.IExtensible {
    private int _Result;
    private bool _IsLunch;
    private bool _IsSupper;
    private bool _IsPacked;
    /// <summary>
    /// A required int at tag 1 is written as key 8 followed by the varint, so Result 0 becomes the
    /// two bytes 8, 0.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"IsLunch", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool IsLunch {
      get { return _IsLunch; }
      set { _IsLunch = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"IsSupper", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool IsSupper {
      get { return _IsSupper; }
      set { _IsSupper = value; }
    }
    /// <summary>
    /// A tag 4 flag which, like IsLunch and IsSupper, appears on the wire only when true.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"IsPacked", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool IsPacked {
      get { return _IsPacked; }
      set { _IsPacked = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Another request with no fields; serializing it gives an empty byte sequence.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MonthVIPInfoReq")]
  public class MonthVIPInfoReq : global::ProtoBuf.IExtensible {
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Mixes optional scalar fields with a repeated Bonus list of ProDropItemInfo sub-messages.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MonthVIPInfoAck")]
  public class MonthVIPInfoAck : global::ProtoBuf.IExtensible {
    private int _MonthVIPExpireDay;
    private bool _IsTodayBounsTaken;
    /// <summary>
    /// Readonly and created here, so Bonus is never null; decoding adds elements into this existing
    /// list rather than replacing it.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ProDropItemInfo> _Bonus = new global::System.Collections.Generic.List<ProDropItemInfo>();
    /// <summary>
    /// An optional int at tag 1 whose meaning is set outside this class; 0 is its default and is
    /// not sent.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MonthVIPExpireDay", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int MonthVIPExpireDay {
      get { return _MonthVIPExpireDay; }
      set { _MonthVIPExpireDay = value; }
    }
    /// <summary>
    /// An optional bool at tag 2; false is both its default and what a message without tag 2
    /// decodes to.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"IsTodayBounsTaken", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool IsTodayBounsTaken {
      get { return _IsTodayBounsTaken; }
      set { _IsTodayBounsTaken = value; }
    }
    /// <summary>
    /// A repeated field with no IsRequired or DefaultValue: an empty list writes nothing, and each
    /// element is written as its own length-delimited entry under key 26 (3 &lt;&lt; 3 | 2).
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, Name=@"Bonus", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProDropItemInfo> Bonus {
      get { return _Bonus; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MonthVIPBounusReq")]
  public class MonthVIPBounusReq : global::ProtoBuf.IExtensible {
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Result at tag 1, then a repeated list of ProDropItemInfo at tag 2.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MonthVIPBounusAck")]
  public class MonthVIPBounusAck : global::ProtoBuf.IExtensible {
    private int _Result;
    /// <summary>
    /// Starts empty, so an ack decoded with no tag 2 entries leaves the list empty, not null.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ProDropItemInfo> _Bonus = new global::System.Collections.Generic.List<ProDropItemInfo>();
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    /// <summary>
    /// Tag 2 here, not tag 3 as in MonthVIPInfoAck.Bonus, with the same element type.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, Name=@"Bonus", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProDropItemInfo> Bonus {
      get { return _Bonus; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PlayerLevelProfitInfoReq")]
  public class PlayerLevelProfitInfoReq : global::ProtoBuf.IExtensible {
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// ProfitTaken has one bit per level profit already taken.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PlayerLevelProfitInfoAck")]
  public class PlayerLevelProfitInfoAck : global::ProtoBuf.IExtensible {
    /// <summary>
    /// A ProfitTaken of 5 (binary 101) has bits 0 and 2 set, and ProfitTaken &amp; (1 &lt;&lt; 1)
    /// is 0 for bit 1. As a signed int under TwosComplement, a value with bit 31 set is negative
    /// and takes ten bytes on the wire.
    /// </summary>
    private int _ProfitTaken;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ProfitTaken", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int ProfitTaken {
      get { return _ProfitTaken; }
      set { _ProfitTaken = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PlayerLevelProfitGetReq")]
  public class PlayerLevelProfitGetReq : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Index is an int at tag 1 with default 0, so an Index of 0 is not written, and the reader
    /// gets 0 back because the field is absent.
    /// </summary>
    private int _Index;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Index", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int Index {
      get { return _Index; }
      set { _Index = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PlayerLevelProfitGetAck")]
  public class PlayerLevelProfitGetAck : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Result is required and ProfitTaken is optional; ProfitTaken has the same name and int
    /// encoding as in PlayerLevelProfitInfoAck, but sits at tag 2 here instead of tag 1.
    /// </summary>
    private int _Result;
    private int _ProfitTaken;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ProfitTaken", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int ProfitTaken {
      get { return _ProfitTaken; }
      set { _ProfitTaken = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TreasureHuntBriefInfoReq")]
  public class TreasureHuntBriefInfoReq : global::ProtoBuf.IExtensible {
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Tags run 1 to 5 in declaration order. TreasureHuntDetailInfoAck has the same time and reward
  /// fields but no Id, so those fields sit at tags 1 to 4 there, and the two types cannot decode
  /// each other's bodies field for field.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TreasureHuntBriefInfoAck")]
  public class TreasureHuntBriefInfoAck : global::ProtoBuf.IExtensible {
    private int _Id;
    /// <summary>
    /// Times are signed 64-bit varints; the sender sets their unit and epoch, not this class.
    /// </summary>
    private long _StartTime;
    private long _EndTime;
    private int _RewardItemType;
    private int _RewardItemId;
    /// <summary>
    /// Id is tag 1 only in this ack; the detail ack has no Id field.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int Id {
      get { return _Id; }
      set { _Id = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"StartTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long StartTime {
      get { return _StartTime; }
      set { _StartTime = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"EndTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long EndTime {
      get { return _EndTime; }
      set { _EndTime = value; }
    }
    /// <summary>
    /// The reward item type and id are two ints at tags 4 and 5; both default to 0 and are left out
    /// when 0.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"RewardItemType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int RewardItemType {
      get { return _RewardItemType; }
      set { _RewardItemType = value; }
    }
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"RewardItemId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int RewardItemId {
      get { return _RewardItemId; }
      set { _RewardItemId = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TreasureHuntDetailInfoReq")]
  public class TreasureHuntDetailInfoReq : global::ProtoBuf.IExtensible {
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Adds the current step, food and board to the brief fields; the numbering restarts, so
  /// StartTime is tag 1 here but tag 2 in the brief ack.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TreasureHuntDetailInfoAck")]
  public class TreasureHuntDetailInfoAck : global::ProtoBuf.IExtensible {
    private long _StartTime;
    private long _EndTime;
    private int _RewardItemType;
    private int _RewardItemId;
    private int _CurrentStep;
    private int _CurrentFood;
    /// <summary>
    /// A readonly list created with the object; decoding into an existing instance appends to
    /// whatever the list already holds.
    /// </summary>
    private readonly global::System.Collections.Generic.List<int> _CheckerboardList = new global::System.Collections.Generic.List<int>();
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"StartTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long StartTime {
      get { return _StartTime; }
      set { _StartTime = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"EndTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long EndTime {
      get { return _EndTime; }
      set { _EndTime = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"RewardItemType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int RewardItemType {
      get { return _RewardItemType; }
      set { _RewardItemType = value; }
    }
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"RewardItemId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int RewardItemId {
      get { return _RewardItemId; }
      set { _RewardItemId = value; }
    }
    /// <summary>
    /// CurrentStep and CurrentFood at tags 5 and 6 default to 0; a zero value is left out and
    /// decodes back as 0.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"CurrentStep", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int CurrentStep {
      get { return _CurrentStep; }
      set { _CurrentStep = value; }
    }
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"CurrentFood", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int CurrentFood {
      get { return _CurrentFood; }
      set { _CurrentFood = value; }
    }
    /// <summary>
    /// A repeated int at tag 7 without IsPacked, so each entry is written as key byte 56 (7
    /// &lt;&lt; 3, wire type 0) followed by its own varint; a list of 3 values costs three keys.
    /// </summary>
    [global::ProtoBuf.ProtoMember(7, Name=@"CheckerboardList", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public global::System.Collections.Generic.List<int> CheckerboardList {
      get { return _CheckerboardList; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// One int at tag 1; a StepMoveNum of 0 is the default and is left out, which gives an empty
  /// body.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TreasureHuntStepMoveReq")]
  public class TreasureHuntStepMoveReq : global::ProtoBuf.IExtensible {
    private int _StepMoveNum;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"StepMoveNum", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int StepMoveNum {
      get { return _StepMoveNum; }
      set { _StepMoveNum = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Result, then the step and food, then two repeated lists: board ints at tag 4 and
  /// ProDropItemInfo items at tag 5.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TreasureHuntStepMoveAck")]
  public class TreasureHuntStepMoveAck : global::ProtoBuf.IExtensible {
    private int _Result;
    private int _CurrentStep;
    private int _CurrentFood;
    private readonly global::System.Collections.Generic.List<int> _CheckerboardList = new global::System.Collections.Generic.List<int>();
    /// <summary>
    /// A separate list from CheckerboardList; both start empty and are filled only by decoding or
    /// by Add.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ProDropItemInfo> _ItemList = new global::System.Collections.Generic.List<ProDropItemInfo>();
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    /// <summary>
    /// Here CurrentStep and CurrentFood are tags 2 and 3, unlike tags 5 and 6 in the detail ack.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"CurrentStep", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int CurrentStep {
      get { return _CurrentStep; }
      set { _CurrentStep = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"CurrentFood", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int CurrentFood {
      get { return _CurrentFood; }
      set { _CurrentFood = value; }
    }
    /// <summary>
    /// The same unpacked int encoding as the detail ack's CheckerboardList, but at tag 4 with key
    /// byte 32.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4, Name=@"CheckerboardList", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public global::System.Collections.Generic.List<int> CheckerboardList {
      get { return _CheckerboardList; }
    }
    /// <summary>
    /// Each item is a nested ProDropItemInfo message, written length-prefixed under key 42 (5
    /// &lt;&lt; 3 | 2).
    /// </summary>
    [global::ProtoBuf.ProtoMember(5, Name=@"ItemList", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProDropItemInfo> ItemList {
      get { return _ItemList; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TreasureHuntItemListReq")]
  public class TreasureHuntItemListReq : global::ProtoBuf.IExtensible {
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Has only a repeated field, so an ack with no items encodes to an empty body, the same bytes as
  /// a request with no fields.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TreasureHuntItemListAck")]
  public class TreasureHuntItemListAck : global::ProtoBuf.IExtensible {
    private readonly global::System.Collections.Generic.List<ProDropItemInfo> _ItemList = new global::System.Collections.Generic.List<ProDropItemInfo>();
    [global::ProtoBuf.ProtoMember(1, Name=@"ItemList", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProDropItemInfo> ItemList {
      get { return _ItemList; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RechargeActiveInfoReq")]
  public class RechargeActiveInfoReq : global::ProtoBuf.IExtensible {
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Declares its own nested GiftBoxInfo contract; the list at tag 5 holds those boxes, each with
  /// its own ProDropItemInfo contents.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RechargeActiveInfoAck")]
  public class RechargeActiveInfoAck : global::ProtoBuf.IExtensible {
    private int _ActiveId;
    private long _StartTime;
    private long _EndTime;
    private int _RechargeTotalNum;
    private readonly global::System.Collections.Generic.List<GiftBoxInfo> _GiftBoxList = new global::System.Collections.Generic.List<GiftBoxInfo>();
    /// <summary>
    /// ActiveId, StartTime, EndTime and RechargeTotalNum are optional scalars at tags 1 to 4; only
    /// values that differ from their defaults are written.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ActiveId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int ActiveId {
      get { return _ActiveId; }
      set { _ActiveId = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"StartTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long StartTime {
      get { return _StartTime; }
      set { _StartTime = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"EndTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long EndTime {
      get { return _EndTime; }
      set { _EndTime = value; }
    }
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"RechargeTotalNum", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int RechargeTotalNum {
      get { return _RechargeTotalNum; }
      set { _RechargeTotalNum = value; }
    }
    [global::ProtoBuf.ProtoMember(5, Name=@"GiftBoxList", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<GiftBoxInfo> GiftBoxList {
      get { return _GiftBoxList; }
    }
    /// <summary>
    /// A nested type, named RechargeActiveInfoAck.GiftBoxInfo from outside, while its contract name
    /// GiftBoxInfo has no outer prefix.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GiftBoxInfo")]
    public class GiftBoxInfo : global::ProtoBuf.IExtensible {
      private int _AchieveNum;
      /// <summary>
      /// False is the default and is not written, so IsOpen reads false unless tag 2 is present
      /// with true.
      /// </summary>
      private bool _IsOpen;
      /// <summary>
      /// Each box creates its own list instance, so two boxes never share one contents list.
      /// </summary>
      private readonly global::System.Collections.Generic.List<ProDropItemInfo> _BoxContent = new global::System.Collections.Generic.List<ProDropItemInfo>();
      /// <summary>
      /// Box fields number from 1 again: tags belong to each message type, so GiftBoxInfo tag 1
      /// does not clash with the outer ActiveId at tag 1.
      /// </summary>
      [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"AchieveNum", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
      [global::System.ComponentModel.DefaultValue(default(int))]
      public int AchieveNum {
        get { return _AchieveNum; }
        set { _AchieveNum = value; }
      }
      [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"IsOpen", DataFormat = global::ProtoBuf.DataFormat.Default)]
      [global::System.ComponentModel.DefaultValue(default(bool))]
      public bool IsOpen {
        get { return _IsOpen; }
        set { _IsOpen = value; }
      }
      /// <summary>
      /// BoxContent entries are ProDropItemInfo messages nested two levels deep, inside a
      /// GiftBoxInfo inside the ack.
      /// </summary>
      [global::ProtoBuf.ProtoMember(3, Name=@"BoxContent", DataFormat = global::ProtoBuf.DataFormat.Default)]
      public global::System.Collections.Generic.List<ProDropItemInfo> BoxContent {
        get { return _BoxContent; }
      }
      /// <summary>
      /// A nested type keeps its own extension store, separate from the outer ack's store.
      /// </summary>
      private global::ProtoBuf.IExtension extensionObject;
      global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Its AchieveNum has the same name and type as GiftBoxInfo.AchieveNum, and both sit at tag 1.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RechargeActiveGiftBoxOpenReq")]
  public class RechargeActiveGiftBoxOpenReq : global::ProtoBuf.IExtensible {
    private int _AchieveNum;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"AchieveNum", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int AchieveNum {
      get { return _AchieveNum; }
      set { _AchieveNum = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Carries an AchieveNum at tag 2 and a BoxContent list at tag 3, with the same names and element
  /// type as GiftBoxInfo's tags 1 and 3.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RechargeActiveGiftBoxOpenAck")]
  public class RechargeActiveGiftBoxOpenAck : global::ProtoBuf.IExtensible {
    private int _Result;
    private int _AchieveNum;
    private readonly global::System.Collections.Generic.List<ProDropItemInfo> _BoxContent = new global::System.Collections.Generic.List<ProDropItemInfo>();
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"AchieveNum", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int AchieveNum {
      get { return _AchieveNum; }
      set { _AchieveNum = value; }
    }
    [global::ProtoBuf.ProtoMember(3, Name=@"BoxContent", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProDropItemInfo> BoxContent {
      get { return _BoxContent; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TimeLimitedGachaInfoReq")]
  public class TimeLimitedGachaInfoReq : global::ProtoBuf.IExtensible {
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// The largest contract in the file: twelve tags, three of them repeated (SuperGachaCardList,
  /// RankList and BonusBox), plus the nested ScoreReward type.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TimeLimitedGachaInfoAck")]
  public class TimeLimitedGachaInfoAck : global::ProtoBuf.IExtensible {
    private bool _IsOpen;
    private long _StartTime;
    private long _EndTime;
    /// <summary>
    /// A repeated int at tag 4, written unpacked like the board lists; entries keep the order in
    /// which they were received.
    /// </summary>
    private readonly global::System.Collections.Generic.List<int> _SuperGachaCardList = new global::System.Collections.Generic.List<int>();
    private int _Rank;
    private int _Score;
    /// <summary>
    /// The element type is ProScoreRank, declared at the top of this file.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ProScoreRank> _RankList = new global::System.Collections.Generic.List<ProScoreRank>();
    private readonly global::System.Collections.Generic.List<ScoreReward> _BonusBox = new global::System.Collections.Generic.List<ScoreReward>();
    /// <summary>
    /// Set to "" like ProScoreRank.Name, so a message without tag 9 reads as empty text.
    /// </summary>
    private string _RankRewardDesc = "";
    private int _SuperRareGachaOutBurstCount;
    private int _GachaCountLeft;
    private long _FreeGachaCountAddNextTime;
    /// <summary>
    /// IsOpen is optional like every field of this ack; none of its fields is required.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"IsOpen", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool IsOpen {
      get { return _IsOpen; }
      set { _IsOpen = value; }
    }
    /// <summary>
    /// StartTime and EndTime are 64-bit varints at tags 2 and 3, the same tag numbers they have in
    /// TreasureHuntBriefInfoAck and RechargeActiveInfoAck.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"StartTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long StartTime {
      get { return _StartTime; }
      set { _StartTime = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"EndTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long EndTime {
      get { return _EndTime; }
      set { _EndTime = value; }
    }
    [global::ProtoBuf.ProtoMember(4, Name=@"SuperGachaCardList", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public global::System.Collections.Generic.List<int> SuperGachaCardList {
      get { return _SuperGachaCardList; }
    }
    /// <summary>
    /// Rank and Score sit at tags 5 and 6, and TimeLimitedGachaAck uses the same names and tags, so
    /// the two acks agree on these fields and on RankList at tag 7.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"Rank", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int Rank {
      get { return _Rank; }
      set { _Rank = value; }
    }
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"Score", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int Score {
      get { return _Score; }
      set { _Score = value; }
    }
    [global::ProtoBuf.ProtoMember(7, Name=@"RankList", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProScoreRank> RankList {
      get { return _RankList; }
    }
    /// <summary>
    /// BonusBox holds the ScoreReward entries declared below in this class.
    /// </summary>
    [global::ProtoBuf.ProtoMember(8, Name=@"BonusBox", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ScoreReward> BonusBox {
      get { return _BonusBox; }
    }
    [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"RankRewardDesc", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string RankRewardDesc {
      get { return _RankRewardDesc; }
      set { _RankRewardDesc = value; }
    }
    /// <summary>
    /// In TimeLimitedGachaAck these three counters sit at tags 2 to 4 instead of 10 to 12, so
    /// copying between the two acks goes by property, not by tag.
    /// </summary>
    [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"SuperRareGachaOutBurstCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int SuperRareGachaOutBurstCount {
      get { return _SuperRareGachaOutBurstCount; }
      set { _SuperRareGachaOutBurstCount = value; }
    }
    [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"GachaCountLeft", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int GachaCountLeft {
      get { return _GachaCountLeft; }
      set { _GachaCountLeft = value; }
    }
    [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"FreeGachaCountAddNextTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long FreeGachaCountAddNextTime {
      get { return _FreeGachaCountAddNextTime; }
      set { _FreeGachaCountAddNextTime = value; }
    }
    /// <summary>
    /// A nested element of BonusBox; its Score is its own tag 2 and has nothing to do with the
    /// outer Score at tag 6.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ScoreReward")]
    public class ScoreReward : global::ProtoBuf.IExtensible {
      private int _BoxId;
      private int _Score;
      /// <summary>
      /// False is not written, so a ScoreReward read without tag 3 has IsTaken false.
      /// </summary>
      private bool _IsTaken;
      [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"BoxId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
      [global::System.ComponentModel.DefaultValue(default(int))]
      public int BoxId {
        get { return _BoxId; }
        set { _BoxId = value; }
      }
      /// <summary>
      /// ScoreReward.Score is an int at tag 2; a value of 1000 is written as key 16 followed by
      /// 232, 7.
      /// </summary>
      [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Score", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
      [global::System.ComponentModel.DefaultValue(default(int))]
      public int Score {
        get { return _Score; }
        set { _Score = value; }
      }
      [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"IsTaken", DataFormat = global::ProtoBuf.DataFormat.Default)]
      [global::System.ComponentModel.DefaultValue(default(bool))]
      public bool IsTaken {
        get { return _IsTaken; }
        set { _IsTaken = value; }
      }
      private global::ProtoBuf.IExtension extensionObject;
      global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Has one optional bool, so a request with IsContinuousGacha false has an empty body and looks
  /// the same on the wire as a request with no fields.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TimeLimitedGachaReq")]
  public class TimeLimitedGachaReq : global::ProtoBuf.IExtensible {
    private bool _IsContinuousGacha;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"IsContinuousGacha", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool IsContinuousGacha {
      get { return _IsContinuousGacha; }
      set { _IsContinuousGacha = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// CardInsIdList holds the drawn cards' instance ids as decimal strings.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TimeLimitedGachaAck")]
  public class TimeLimitedGachaAck : global::ProtoBuf.IExtensible {
    private int _Result;
    private int _SuperRareGachaOutBurstCount;
    private int _GachaCountLeft;
    /// <summary>
    /// A long at tag 4 written as a varint; a value that fits in 7 bits takes one byte after the
    /// key.
    /// </summary>
    private long _FreeGachaCountAddNextTime;
    private int _Rank;
    private int _Score;
    private readonly global::System.Collections.Generic.List<ProScoreRank> _RankList = new global::System.Collections.Generic.List<ProScoreRank>();
    private readonly global::System.Collections.Generic.List<string> _CardInsIdList = new global::System.Collections.Generic.List<string>();
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    /// <summary>
    /// The counters at tags 2 to 4 are optional; a value of 0 is not sent and reads as 0.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"SuperRareGachaOutBurstCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int SuperRareGachaOutBurstCount {
      get { return _SuperRareGachaOutBurstCount; }
      set { _SuperRareGachaOutBurstCount = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"GachaCountLeft", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int GachaCountLeft {
      get { return _GachaCountLeft; }
      set { _GachaCountLeft = value; }
    }
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"FreeGachaCountAddNextTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long FreeGachaCountAddNextTime {
      get { return _FreeGachaCountAddNextTime; }
      set { _FreeGachaCountAddNextTime = value; }
    }
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"Rank", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int Rank {
      get { return _Rank; }
      set { _Rank = value; }
    }
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"Score", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int Score {
      get { return _Score; }
      set { _Score = value; }
    }
    /// <summary>
    /// The same tag 7 and element type as TimeLimitedGachaInfoAck.RankList.
    /// </summary>
    [global::ProtoBuf.ProtoMember(7, Name=@"RankList", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProScoreRank> RankList {
      get { return _RankList; }
    }
    /// <summary>
    /// Each id is its own length-delimited UTF-8 entry under key byte 66 (8 &lt;&lt; 3 | 2), so a
    /// reader that needs numbers parses each string.
    /// </summary>
    [global::ProtoBuf.ProtoMember(8, Name=@"CardInsIdList", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<string> CardInsIdList {
      get { return _CardInsIdList; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// RewardIndex 0 is the default and is not written, so a request for index 0 goes out as an empty
  /// body.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TimeLimitedScoreRewardReq")]
  public class TimeLimitedScoreRewardReq : global::ProtoBuf.IExtensible {
    private int _RewardIndex;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"RewardIndex", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int RewardIndex {
      get { return _RewardIndex; }
      set { _RewardIndex = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Result at tag 1 and the items as repeated ProDropItemInfo at tag 2, the same layout as
  /// MonthVIPBounusAck under different names.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TimeLimitedScoreRewardAck")]
  public class TimeLimitedScoreRewardAck : global::ProtoBuf.IExtensible {
    private int _Result;
    private readonly global::System.Collections.Generic.List<ProDropItemInfo> _ItemList = new global::System.Collections.Generic.List<ProDropItemInfo>();
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    /// <summary>
    /// ItemList at tag 2 starts empty and is filled only by decoding or by Add; it is never
    /// replaced.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, Name=@"ItemList", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProDropItemInfo> ItemList {
      get { return _ItemList; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

}

#pragma warning restore 1591
