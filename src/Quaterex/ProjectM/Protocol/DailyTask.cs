/*
 * Declares protobuf-net message contracts for daily tasks, daily sign-in and a timed reward.
 * ProDailyTaskInfo and ProSignInInfo hold per-entry state and travel in lists inside the replies,
 * and the reward replies add lists of ProDropItemInfo. Four request classes have no fields, so
 * each serializes to zero bytes and carries nothing but its class. Every Result is required and
 * written even when 0. All other scalars are optional and dropped when they equal 0 or false, so a
 * receiver cannot tell such a value from an absent one.
 */
#pragma warning disable 1591

namespace Quaterex.ProjectM.Protocol {
  /// <summary>
  /// Holds per-task state: an int Type at tag 1, a daily count at tag 2 and a reward flag at tag 3.
  /// A task with all three at their defaults encodes as an empty body.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ProDailyTaskInfo")]
  public class ProDailyTaskInfo : global::ProtoBuf.IExtensible {
    private int _Type;
    private int _CompletedNumToday;
    /// <summary>
    /// HasRewarded false is the default and is not written, so only true ever appears on the wire.
    /// A reader sees false both when the flag was cleared and when it was never set.
    /// </summary>
    private bool _HasRewarded;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int Type {
      get { return _Type; }
      set { _Type = value; }
    }
    /// <summary>
    /// CompletedNumToday of 0 is omitted and reads back as 0, and a negative count would cost ten
    /// value bytes.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"CompletedNumToday", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int CompletedNumToday {
      get { return _CompletedNumToday; }
      set { _CompletedNumToday = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"HasRewarded", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool HasRewarded {
      get { return _HasRewarded; }
      set { _HasRewarded = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Both fields are optional. An entry with SignInDay 0 and HasSignIn false inside a repeated
  /// SignInfo list is still written as a tag with length 0, so the list count and order survive
  /// even for all-default entries.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ProSignInInfo")]
  public class ProSignInInfo : global::ProtoBuf.IExtensible {
    private int _SignInDay;
    private bool _HasSignIn;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"SignInDay", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int SignInDay {
      get { return _SignInDay; }
      set { _SignInDay = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"HasSignIn", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool HasSignIn {
      get { return _HasSignIn; }
      set { _HasSignIn = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Has no fields of its own, so an instance serializes to zero bytes. Only its extension object
  /// can hold data, and only data with tags this class does not declare.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"DailyTaskInfoReq")]
  public class DailyTaskInfoReq : global::ProtoBuf.IExtensible {
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"DailyTaskInfoAck")]
  public class DailyTaskInfoAck : global::ProtoBuf.IExtensible {
    /// <summary>
    /// TaskInfo accepts any number of entries, including two with the same Type, because the list
    /// does no de-duplication. Entries decode in the order they were written.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ProDailyTaskInfo> _TaskInfo = new global::System.Collections.Generic.List<ProDailyTaskInfo>();
    private int _BonusTaken;
    [global::ProtoBuf.ProtoMember(1, Name=@"TaskInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProDailyTaskInfo> TaskInfo {
      get { return _TaskInfo; }
    }
    /// <summary>
    /// BonusTaken is a plain int at tag 2 that is omitted when 0. DailyTaskBonusBoxAck declares a
    /// field with the same name, type and tag.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"BonusTaken", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int BonusTaken {
      get { return _BonusTaken; }
      set { _BonusTaken = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Type at tag 1 matches ProDailyTaskInfo.Type in tag and format. Leaving it 0 sends an empty
  /// message that decodes to Type 0.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"DailyTaskSingleRewardReq")]
  public class DailyTaskSingleRewardReq : global::ProtoBuf.IExtensible {
    private int _Type;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int Type {
      get { return _Type; }
      set { _Type = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"DailyTaskSingleRewardAck")]
  public class DailyTaskSingleRewardAck : global::ProtoBuf.IExtensible {
    private int _Result;
    private ProDailyTaskInfo _TaskInfo;
    private readonly global::System.Collections.Generic.List<ProDropItemInfo> _DropItem = new global::System.Collections.Generic.List<ProDropItemInfo>();
    /// <summary>
    /// Result is required and has no DefaultValue, so it is written even when it is 0. A reply with
    /// nothing else set still carries one tag byte and one value byte.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    /// <summary>
    /// TaskInfo is a nested message and may be null. Null leaves tag 2 off the wire and the
    /// receiver gets null back, so readers must check it before use.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"TaskInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public ProDailyTaskInfo TaskInfo {
      get { return _TaskInfo; }
      set { _TaskInfo = value; }
    }
    /// <summary>
    /// DropItem at tag 3 holds ProDropItemInfo entries in sending order, and an empty list is not
    /// written.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, Name=@"DropItem", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProDropItemInfo> DropItem {
      get { return _DropItem; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"DailyTaskBonusBoxReq")]
  public class DailyTaskBonusBoxReq : global::ProtoBuf.IExtensible {
    private int _BoxIndex;
    /// <summary>
    /// BoxIndex 0 is the default and is not written, so requesting box 0 sends an empty body.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"BoxIndex", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int BoxIndex {
      get { return _BoxIndex; }
      set { _BoxIndex = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"DailyTaskBonusBoxAck")]
  public class DailyTaskBonusBoxAck : global::ProtoBuf.IExtensible {
    private int _Result;
    private int _BonusTaken;
    private readonly global::System.Collections.Generic.List<ProDropItemInfo> _DropItem = new global::System.Collections.Generic.List<ProDropItemInfo>();
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    /// <summary>
    /// Carries the same BonusTaken field as DailyTaskInfoAck, here after the required Result, and
    /// omits it when 0.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"BonusTaken", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int BonusTaken {
      get { return _BonusTaken; }
      set { _BonusTaken = value; }
    }
    [global::ProtoBuf.ProtoMember(3, Name=@"DropItem", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProDropItemInfo> DropItem {
      get { return _DropItem; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Has no fields, like DailyTaskInfoReq, so it encodes to zero bytes.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PlayerSignInfoReq")]
  public class PlayerSignInfoReq : global::ProtoBuf.IExtensible {
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PlayerSignInfoAck")]
  public class PlayerSignInfoAck : global::ProtoBuf.IExtensible {
    private bool _HasSignInToday;
    private readonly global::System.Collections.Generic.List<ProSignInInfo> _SignInfo = new global::System.Collections.Generic.List<ProSignInInfo>();
    /// <summary>
    /// HasSignInToday is a separate field from the per-day HasSignIn flags in SignInfo, and nothing
    /// here derives one from the other.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"HasSignInToday", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool HasSignInToday {
      get { return _HasSignInToday; }
      set { _HasSignInToday = value; }
    }
    [global::ProtoBuf.ProtoMember(2, Name=@"SignInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProSignInInfo> SignInfo {
      get { return _SignInfo; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PlayerSignInRewardReq")]
  public class PlayerSignInRewardReq : global::ProtoBuf.IExtensible {
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Has the same result-plus-list shape as DailyTaskSingleRewardAck, but the reward list is named
  /// DropInfo and sits at tag 3 behind SignInfo at tag 2. Code reading rewards has to use DropInfo
  /// here.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PlayerSignInRewardAck")]
  public class PlayerSignInRewardAck : global::ProtoBuf.IExtensible {
    private int _Result;
    private readonly global::System.Collections.Generic.List<ProSignInInfo> _SignInfo = new global::System.Collections.Generic.List<ProSignInInfo>();
    private readonly global::System.Collections.Generic.List<ProDropItemInfo> _DropInfo = new global::System.Collections.Generic.List<ProDropItemInfo>();
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    [global::ProtoBuf.ProtoMember(2, Name=@"SignInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProSignInInfo> SignInfo {
      get { return _SignInfo; }
    }
    [global::ProtoBuf.ProtoMember(3, Name=@"DropInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProDropItemInfo> DropInfo {
      get { return _DropInfo; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// RewardNum is an int at tag 1, so a count of 0 sends an empty message.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TimeRewardNumberNtf")]
  public class TimeRewardNumberNtf : global::ProtoBuf.IExtensible {
    private int _RewardNum;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"RewardNum", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int RewardNum {
      get { return _RewardNum; }
      set { _RewardNum = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Has no fields and encodes to zero bytes, like the other bare requests in this file.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TimeRewardReq")]
  public class TimeRewardReq : global::ProtoBuf.IExtensible {
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TimeRewardAck")]
  public class TimeRewardAck : global::ProtoBuf.IExtensible {
    private int _Result;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    /// <summary>
    /// The list field is declared after the Result property, which does not affect encoding. Tag 2
    /// places ItemList after Result on the wire regardless of declaration order.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ProDropItemInfo> _ItemList = new global::System.Collections.Generic.List<ProDropItemInfo>();
    [global::ProtoBuf.ProtoMember(2, Name=@"ItemList", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProDropItemInfo> ItemList {
      get { return _ItemList; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

}

#pragma warning restore 1591
