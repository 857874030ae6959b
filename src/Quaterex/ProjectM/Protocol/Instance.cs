/*
 * Defines the protobuf-net message contracts for PVE instance progress, chest rewards, challenge
 * refreshes, sweeps, fight-result verification, and the Juxianzhuang and active-instance modes.
 * Each class is a plain property bag whose ProtoMember numbers fix the wire layout. Optional
 * scalars equal to their DefaultValue are left off the wire, and the IsRequired Result fields are
 * written even when zero. Lists are read-only and created with the object, so protobuf-net and
 * callers fill them in place. Chapter progress nests InstanceInfoAck → ProPveInstanceInfo →
 * ProPveInstanceDifficultInfo → ProPveLevelInfo, and the three verify requests each carry a
 * RandomSeed beside a ProPveBattleSimCtx of recorded ProPlayerInputCmd entries.
 */
#pragma warning disable 1591

namespace Quaterex.ProjectM.Protocol {
  /// <summary>
  /// One chapter's progress in InstanceInfoAck.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ProPveInstanceInfo")]
  public class ProPveInstanceInfo : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Field 1, written as a plain varint. Its DefaultValue is 0, so an id of 0 is never written
    /// and reads back as 0 only because nothing was there; the receiver cannot tell an explicit 0
    /// from a missing id.
    /// </summary>
    private int _InstanceId;
    /// <summary>
    /// Created with the object and never reassigned, so DifficultList is never null. protobuf-net
    /// adds each decoded entry to it, and senders fill it with Add. Deserializing into an instance
    /// that already holds entries appends to them rather than replacing them.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ProPveInstanceDifficultInfo> _DifficultList = new global::System.Collections.Generic.List<ProPveInstanceDifficultInfo>();
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"InstanceId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int InstanceId {
      get { return _InstanceId; }
      set { _InstanceId = value; }
    }
    /// <summary>
    /// Repeated message field 2: each difficulty is written as its own length-prefixed entry under
    /// tag 2, in list order. An empty list writes nothing and reads back as an empty list.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, Name=@"DifficultList", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProPveInstanceDifficultInfo> DifficultList {
      get { return _DifficultList; }
    }
    /// <summary>
    /// Stores any fields read from the wire whose numbers this class does not declare, so they are
    /// kept in memory and written out again when the object is re-serialized.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    /// <summary>
    /// protobuf-net calls this to reach the unknown-field store. With createIfMissing false it may
    /// return null when nothing unknown was read; with true the store is created on first use.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Difficulty is an InstanceDifficultType value; BoxState holds a BoxState value per star box.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ProPveInstanceDifficultInfo")]
  public class ProPveInstanceDifficultInfo : global::ProtoBuf.IExtensible {
    /// <summary>
    /// A plain uint rather than an enum-typed field, so any number read from the wire is accepted
    /// without a range check. A difficulty of 0 is the default and is not written.
    /// </summary>
    private uint _Difficulty;
    /// <summary>
    /// Holds ints rather than BoxState-typed values, so a value outside 0–2 still deserializes. The
    /// list is not packed, so states [1, 2] go out as two separate tag-2 varints. An entry of 0
    /// (BoxState_Locked) is still written, because list elements are never skipped for equalling a
    /// default.
    /// </summary>
    private readonly global::System.Collections.Generic.List<int> _BoxState = new global::System.Collections.Generic.List<int>();
    /// <summary>
    /// Levels are nested per difficulty, so the same LevelId may appear under several difficulties
    /// of one chapter. Like the other lists it is never null and is appended to on read.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ProPveLevelInfo> _LevelList = new global::System.Collections.Generic.List<ProPveLevelInfo>();
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Difficulty", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint Difficulty {
      get { return _Difficulty; }
      set { _Difficulty = value; }
    }
    /// <summary>
    /// TwosComplement on an int list means a negative entry costs ten bytes, while each of 0, 1 and
    /// 2 fits in one byte after its tag.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, Name=@"BoxState", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public global::System.Collections.Generic.List<int> BoxState {
      get { return _BoxState; }
    }
    [global::ProtoBuf.ProtoMember(3, Name=@"LevelList", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProPveLevelInfo> LevelList {
      get { return _LevelList; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Per-level record inside a difficulty's LevelList: completion flag, stars and two per-day
  /// counters. All five scalars are optional with zero defaults, so an uncleared, starless level
  /// with zero counters serializes to its LevelId alone, and to an empty body if LevelId is also 0.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ProPveLevelInfo")]
  public class ProPveLevelInfo : global::ProtoBuf.IExtensible {
    private int _LevelId;
    /// <summary>
    /// A bool is written as varint 1 when true. false equals the default and is omitted, so a
    /// reader that finds no field 2 sees false.
    /// </summary>
    private bool _IsCompleted;
    /// <summary>
    /// Unsigned varint: a star count below 128 takes one byte after the tag, and 0 is not written.
    /// </summary>
    private uint _StarNum;
    /// <summary>
    /// Signed int with TwosComplement: a count of 5 is the tag plus one byte, but a negative value
    /// would take ten bytes.
    /// </summary>
    private int _CompletedCountToday;
    /// <summary>
    /// The same triple of InstanceId, InstanceDifficulty and LevelId that
    /// InstanceChallengeRefreshReq carries is what locates this record in the chapter tree.
    /// </summary>
    private int _RefreshCountToday;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"LevelId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int LevelId {
      get { return _LevelId; }
      set { _LevelId = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"IsCompleted", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool IsCompleted {
      get { return _IsCompleted; }
      set { _IsCompleted = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"StarNum", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint StarNum {
      get { return _StarNum; }
      set { _StarNum = value; }
    }
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"CompletedCountToday", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int CompletedCountToday {
      get { return _CompletedCountToday; }
      set { _CompletedCountToday = value; }
    }
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"RefreshCountToday", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int RefreshCountToday {
      get { return _RefreshCountToday; }
      set { _RefreshCountToday = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Recorded battle context sent inside all three fight-result verify requests
  /// (PVECommonFightResultVerifyReq, PVEActiveFightResultVerifyReq and
  /// JuxianzhuangFightResultVerifyReq), pairing a result code with the ordered list of player input
  /// commands.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ProPveBattleSimCtx")]
  public class ProPveBattleSimCtx : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Unlike the Result fields of the acks, this one is optional, so a 0 (PVEFightResult_Win) is
    /// not written, and a missing field reads as 0 as well.
    /// </summary>
    private int _Result;
    /// <summary>
    /// Entries keep the order in which they were added, both in memory and on the wire. Anything
    /// that consumes them in sequence depends on senders adding them in input order.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ProPlayerInputCmd> _PlayerInput = new global::System.Collections.Generic.List<ProPlayerInputCmd>();
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    [global::ProtoBuf.ProtoMember(2, Name=@"PlayerInput", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProPlayerInputCmd> PlayerInput {
      get { return _PlayerInput; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// CmdType is the name of the battle input command's type.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ProPlayerInputCmd")]
  public class ProPlayerInputCmd : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Initialised to the empty string, matching its DefaultValue, so a new command has a non-null
    /// CmdType. An empty type name is omitted from the wire, and a reader that finds no field 1
    /// keeps "".
    /// </summary>
    private string _CmdType = "";
    /// <summary>
    /// SrcActor, Param and InputTime are signed varints with zero defaults; each is left off the
    /// wire when 0 and read back as 0 when absent.
    /// </summary>
    private int _SrcActor;
    private int _Param;
    private int _InputTime;
    /// <summary>
    /// Both vector fields are nested messages with no DefaultValue. They start null, a null value
    /// is skipped when writing, and a missing field leaves them null after reading, so readers must
    /// check each for null before use.
    /// </summary>
    private ProVector2D _DestGridIndex;
    private ProVector2D _DestLocation;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"CmdType", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string CmdType {
      get { return _CmdType; }
      set { _CmdType = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"SrcActor", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int SrcActor {
      get { return _SrcActor; }
      set { _SrcActor = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"Param", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int Param {
      get { return _Param; }
      set { _Param = value; }
    }
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"InputTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int InputTime {
      get { return _InputTime; }
      set { _InputTime = value; }
    }
    /// <summary>
    /// Fields 5 and 6 share the type ProVector2D and differ only by number. Swapping the numbers
    /// would still parse, but a peer would read grid index and location the other way round.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"DestGridIndex", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public ProVector2D DestGridIndex {
      get { return _DestGridIndex; }
      set { _DestGridIndex = value; }
    }
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"DestLocation", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public ProVector2D DestLocation {
      get { return _DestLocation; }
      set { _DestLocation = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// One entry of ActiveInstanceInfoAck.InstanceInfo. IsOpen false and ChallengeCountLeft 0 are
  /// both defaults, so a closed instance with no challenges left serializes to just its id.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ProPVEActiveInstanceInfo")]
  public class ProPVEActiveInstanceInfo : global::ProtoBuf.IExtensible {
    private int _ActiveInstanceId;
    private bool _IsOpen;
    /// <summary>
    /// PVEActiveFightResultVerifyAck carries a ChallengeCountLeft next to a PveInstanceId, so a
    /// value received there can be matched to this entry through ActiveInstanceId.
    /// </summary>
    private int _ChallengeCountLeft;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ActiveInstanceId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int ActiveInstanceId {
      get { return _ActiveInstanceId; }
      set { _ActiveInstanceId = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"IsOpen", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool IsOpen {
      get { return _IsOpen; }
      set { _IsOpen = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"ChallengeCountLeft", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int ChallengeCountLeft {
      get { return _ChallengeCountLeft; }
      set { _ChallengeCountLeft = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// One Juxianzhuang event record. JuxianzhuangActiveInfoAck holds two of these, DefaultActive and
  /// DynamicActive, and the Juxianzhuang requests pick between them with their IsDefaultActive
  /// flag.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ProJuxianzhuangActiveInfo")]
  public class ProJuxianzhuangActiveInfo : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Start and end times are 64-bit signed varints. 0 is the default and is not written, so an
    /// absent time reads as 0 and cannot be told apart from an explicit 0.
    /// </summary>
    private long _ActiveStartTime;
    private long _ActiveEndTime;
    /// <summary>
    /// Counters with same-named fields in the acks: JuxianzhuangChallengeNumRefreshAck returns both
    /// ChallengeNumLeft and ChallengeNumSupply, while JuxianzhuangFightResultVerifyAck and
    /// JuxianzhuangSweepAck return only ChallengeNumLeft.
    /// </summary>
    private int _ChallengeNumLeft;
    private int _ChallengeNumSupply;
    /// <summary>
    /// Repeated, unpacked ints: each id is its own tag-5 varint. A List does no de-duplication, so
    /// a repeated id is kept as sent.
    /// </summary>
    private readonly global::System.Collections.Generic.List<int> _InstanceIdList = new global::System.Collections.Generic.List<int>();
    /// <summary>
    /// Each ProJuxianzhuangLevelInfo names its InstanceId as well as its LevelId. Levels of several
    /// instances therefore sit in this one flat list instead of being nested per instance as in
    /// ProPveInstanceInfo.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ProJuxianzhuangLevelInfo> _LevelInfo = new global::System.Collections.Generic.List<ProJuxianzhuangLevelInfo>();
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ActiveStartTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long ActiveStartTime {
      get { return _ActiveStartTime; }
      set { _ActiveStartTime = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ActiveEndTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long ActiveEndTime {
      get { return _ActiveEndTime; }
      set { _ActiveEndTime = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"ChallengeNumLeft", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int ChallengeNumLeft {
      get { return _ChallengeNumLeft; }
      set { _ChallengeNumLeft = value; }
    }
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"ChallengeNumSupply", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int ChallengeNumSupply {
      get { return _ChallengeNumSupply; }
      set { _ChallengeNumSupply = value; }
    }
    [global::ProtoBuf.ProtoMember(5, Name=@"InstanceIdList", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public global::System.Collections.Generic.List<int> InstanceIdList {
      get { return _InstanceIdList; }
    }
    [global::ProtoBuf.ProtoMember(6, Name=@"LevelInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProJuxianzhuangLevelInfo> LevelInfo {
      get { return _LevelInfo; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Flat level record for the Juxianzhuang mode. It carries its own InstanceId because the
  /// containing LevelInfo list is not grouped by instance.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ProJuxianzhuangLevelInfo")]
  public class ProJuxianzhuangLevelInfo : global::ProtoBuf.IExtensible {
    private int _InstanceId;
    private int _LevelId;
    private bool _IsCompleted;
    /// <summary>
    /// FightPower and MonsterLevel are optional signed varints; 0 is omitted, so a level with both
    /// at 0 writes neither.
    /// </summary>
    private int _FightPower;
    private int _MonsterLevel;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"InstanceId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int InstanceId {
      get { return _InstanceId; }
      set { _InstanceId = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"LevelId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int LevelId {
      get { return _LevelId; }
      set { _LevelId = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"IsCompleted", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool IsCompleted {
      get { return _IsCompleted; }
      set { _IsCompleted = value; }
    }
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"FightPower", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int FightPower {
      get { return _FightPower; }
      set { _FightPower = value; }
    }
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"MonsterLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int MonsterLevel {
      get { return _MonsterLevel; }
      set { _MonsterLevel = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Top of the chapter progress tree: Chapters → DifficultList → LevelList. Its only field is a
  /// list, so an ack with no chapters is an empty message and reads back with an empty, non-null
  /// Chapters list.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"InstanceInfoAck")]
  public class InstanceInfoAck : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Never null; a second deserialization into the same instance appends chapters after those
    /// already present.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ProPveInstanceInfo> _Chapters = new global::System.Collections.Generic.List<ProPveInstanceInfo>();
    [global::ProtoBuf.ProtoMember(1, Name=@"Chapters", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProPveInstanceInfo> Chapters {
      get { return _Chapters; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Names one chest by chapter id, difficulty and bonus index. InstanceDifficulty uses the same
  /// uint type as ProPveInstanceDifficultInfo.Difficulty, so values pass between them without
  /// conversion.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"InstanceChestRewardReq")]
  public class InstanceChestRewardReq : global::ProtoBuf.IExtensible {
    private int _InstanceId;
    private uint _InstanceDifficulty;
    /// <summary>
    /// An index of 0 is the default and sends no field 3, but the receiver still reads 0, so that
    /// value is not lost.
    /// </summary>
    private uint _StarBonusIndex;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"InstanceId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int InstanceId {
      get { return _InstanceId; }
      set { _InstanceId = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"InstanceDifficulty", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint InstanceDifficulty {
      get { return _InstanceDifficulty; }
      set { _InstanceDifficulty = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"StarBonusIndex", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint StarBonusIndex {
      get { return _StarBonusIndex; }
      set { _StarBonusIndex = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Reply to a chest claim: a result code and the items granted.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"InstanceChestRewardAck")]
  public class InstanceChestRewardAck : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Result is IsRequired and has no DefaultValue, so it is written on every serialize, including
    /// when it is 0; the item list may still be empty.
    /// </summary>
    private int _Result;
    private readonly global::System.Collections.Generic.List<ProDropItemInfo> _ItemList = new global::System.Collections.Generic.List<ProDropItemInfo>();
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    [global::ProtoBuf.ProtoMember(2, Name=@"ItemList", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProDropItemInfo> ItemList {
      get { return _ItemList; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Identifies one level by the same chapter, difficulty and level triple used by
  /// InstanceSweepReq, with no extra parameters.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"InstanceChallengeRefreshReq")]
  public class InstanceChallengeRefreshReq : global::ProtoBuf.IExtensible {
    private int _InstanceId;
    private uint _InstanceDifficulty;
    private int _LevelId;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"InstanceId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int InstanceId {
      get { return _InstanceId; }
      set { _InstanceId = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"InstanceDifficulty", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint InstanceDifficulty {
      get { return _InstanceDifficulty; }
      set { _InstanceDifficulty = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"LevelId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int LevelId {
      get { return _LevelId; }
      set { _LevelId = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// The reply carries a result code and an updated ChallengeNumSupply.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"InstanceChallengeRefreshAck")]
  public class InstanceChallengeRefreshAck : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Required, so a 0 result is still written.
    /// </summary>
    private int _Result;
    private int _ChallengeNumSupply;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ChallengeNumSupply", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int ChallengeNumSupply {
      get { return _ChallengeNumSupply; }
      set { _ChallengeNumSupply = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Sweep request for one level, with the number of sweeps as an unsigned count.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"InstanceSweepReq")]
  public class InstanceSweepReq : global::ProtoBuf.IExtensible {
    private int _InstanceId;
    private uint _InstanceDifficulty;
    private int _LevelId;
    /// <summary>
    /// Unsigned varint: a count of 3 goes out as tag 4 followed by the single byte 3, while a count
    /// of 0 is not written at all and reads back as 0.
    /// </summary>
    private uint _SweepCount;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"InstanceId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int InstanceId {
      get { return _InstanceId; }
      set { _InstanceId = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"InstanceDifficulty", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint InstanceDifficulty {
      get { return _InstanceDifficulty; }
      set { _InstanceDifficulty = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"LevelId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int LevelId {
      get { return _LevelId; }
      set { _LevelId = value; }
    }
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"SweepCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint SweepCount {
      get { return _SweepCount; }
      set { _SweepCount = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Reply to a sweep. Unlike the fight verify acks, which hold a single ProFightDropInfo, it holds
  /// a list of them.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"InstanceSeepAck")]
  public class InstanceSeepAck : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Required result code, written even when 0.
    /// </summary>
    private int _Result;
    /// <summary>
    /// An absent field reads as 0, the same as an explicit 0.
    /// </summary>
    private int _CompletedCountToday;
    /// <summary>
    /// Never null; an ack that grants nothing carries an empty list rather than a missing one.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ProFightDropInfo> _DropInfo = new global::System.Collections.Generic.List<ProFightDropInfo>();
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"CompletedCountToday", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int CompletedCountToday {
      get { return _CompletedCountToday; }
      set { _CompletedCountToday = value; }
    }
    [global::ProtoBuf.ProtoMember(3, Name=@"DropInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProFightDropInfo> DropInfo {
      get { return _DropInfo; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Holds only a LevelId. With LevelId 0 the message serializes to zero bytes, which still parses
  /// back into an instance with LevelId 0.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PVECommonFightStartReq")]
  public class PVECommonFightStartReq : global::ProtoBuf.IExtensible {
    private int _LevelId;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"LevelId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int LevelId {
      get { return _LevelId; }
      set { _LevelId = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Fight result report for a regular level: chapter, difficulty and level ids, plus the random
  /// seed and recorded simulation context of the fight.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PVECommonFightResultVerifyReq")]
  public class PVECommonFightResultVerifyReq : global::ProtoBuf.IExtensible {
    private int _PveInstanceId;
    private uint _InstanceDifficulty;
    private int _PveLevelId;
    /// <summary>
    /// Signed int with TwosComplement: a negative seed costs ten bytes on the wire, and a seed of 0
    /// is not written at all but still reads back as 0.
    /// </summary>
    private int _RandomSeed;
    /// <summary>
    /// Nested message with no default. It stays null unless set, and is absent from the wire when
    /// null.
    /// </summary>
    private ProPveBattleSimCtx _SimCtx;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"PveInstanceId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int PveInstanceId {
      get { return _PveInstanceId; }
      set { _PveInstanceId = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"InstanceDifficulty", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint InstanceDifficulty {
      get { return _InstanceDifficulty; }
      set { _InstanceDifficulty = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"PveLevelId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int PveLevelId {
      get { return _PveLevelId; }
      set { _PveLevelId = value; }
    }
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"RandomSeed", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int RandomSeed {
      get { return _RandomSeed; }
      set { _RandomSeed = value; }
    }
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"SimCtx", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public ProPveBattleSimCtx SimCtx {
      get { return _SimCtx; }
      set { _SimCtx = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Reply to PVECommonFightResultVerifyReq. Result is required and always written; StarNum and
  /// DropInfo are optional.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PVECommonFightResultVerifyAck")]
  public class PVECommonFightResultVerifyAck : global::ProtoBuf.IExtensible {
    private int _Result;
    private uint _StarNum;
    /// <summary>
    /// Null when the sender leaves it unset; a reader must check it before use.
    /// </summary>
    private ProFightDropInfo _DropInfo;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"StarNum", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint StarNum {
      get { return _StarNum; }
      set { _StarNum = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"DropInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public ProFightDropInfo DropInfo {
      get { return _DropInfo; }
      set { _DropInfo = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Same shape as PVECommonFightResultVerifyReq but without InstanceDifficulty, so the numbers
  /// shift: RandomSeed is field 3 here and 4 there, SimCtx 4 here and 5 there. Code copying between
  /// the two must go by property name, never by field number.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PVEActiveFightResultVerifyReq")]
  public class PVEActiveFightResultVerifyReq : global::ProtoBuf.IExtensible {
    private int _PveInstanceId;
    private int _PveLevelId;
    private int _RandomSeed;
    private ProPveBattleSimCtx _SimCtx;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"PveInstanceId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int PveInstanceId {
      get { return _PveInstanceId; }
      set { _PveInstanceId = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"PveLevelId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int PveLevelId {
      get { return _PveLevelId; }
      set { _PveLevelId = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"RandomSeed", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int RandomSeed {
      get { return _RandomSeed; }
      set { _RandomSeed = value; }
    }
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"SimCtx", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public ProPveBattleSimCtx SimCtx {
      get { return _SimCtx; }
      set { _SimCtx = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Reply to an active-instance fight. It echoes a PveInstanceId next to the remaining challenge
  /// count.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PVEActiveFightResultVerifyAck")]
  public class PVEActiveFightResultVerifyAck : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Required result code, written even when 0.
    /// </summary>
    private int _Result;
    private int _PveInstanceId;
    private int _ChallengeCountLeft;
    /// <summary>
    /// Optional nested message; it reads as null when absent.
    /// </summary>
    private ProFightDropInfo _DropInfo;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"PveInstanceId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int PveInstanceId {
      get { return _PveInstanceId; }
      set { _PveInstanceId = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"ChallengeCountLeft", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int ChallengeCountLeft {
      get { return _ChallengeCountLeft; }
      set { _ChallengeCountLeft = value; }
    }
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"DropInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public ProFightDropInfo DropInfo {
      get { return _DropInfo; }
      set { _DropInfo = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Request with no fields. Its serialized body is empty, and only the unknown-field store can
  /// hold any data.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"JuxianzhuangActiveInfoReq")]
  public class JuxianzhuangActiveInfoReq : global::ProtoBuf.IExtensible {
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Both events are optional nested messages, so either or both may be null after reading.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"JuxianzhuangActiveInfoAck")]
  public class JuxianzhuangActiveInfoAck : global::ProtoBuf.IExtensible {
    private ProJuxianzhuangActiveInfo _DefaultActive;
    private ProJuxianzhuangActiveInfo _DynamicActive;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"DefaultActive", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public ProJuxianzhuangActiveInfo DefaultActive {
      get { return _DefaultActive; }
      set { _DefaultActive = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"DynamicActive", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public ProJuxianzhuangActiveInfo DynamicActive {
      get { return _DynamicActive; }
      set { _DynamicActive = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Juxianzhuang fight result report. It picks the event with IsDefaultActive, then names instance
  /// and level and carries the seed and the recorded SimCtx.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"JuxianzhuangFightResultVerifyReq")]
  public class JuxianzhuangFightResultVerifyReq : global::ProtoBuf.IExtensible {
    /// <summary>
    /// false is the default and is omitted, so a request that never sets the flag reads as false on
    /// the other side.
    /// </summary>
    private bool _IsDefaultActive;
    private int _JuxianzhuangInstanceId;
    private int _PveLevelId;
    private int _RandomSeed;
    /// <summary>
    /// Optional nested message; null when not set.
    /// </summary>
    private ProPveBattleSimCtx _SimCtx;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"IsDefaultActive", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool IsDefaultActive {
      get { return _IsDefaultActive; }
      set { _IsDefaultActive = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"JuxianzhuangInstanceId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int JuxianzhuangInstanceId {
      get { return _JuxianzhuangInstanceId; }
      set { _JuxianzhuangInstanceId = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"PveLevelId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int PveLevelId {
      get { return _PveLevelId; }
      set { _PveLevelId = value; }
    }
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"RandomSeed", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int RandomSeed {
      get { return _RandomSeed; }
      set { _RandomSeed = value; }
    }
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"SimCtx", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public ProPveBattleSimCtx SimCtx {
      get { return _SimCtx; }
      set { _SimCtx = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Reply with a required result, the updated ChallengeNumLeft and an optional single DropInfo
  /// that reads as null when absent.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"JuxianzhuangFightResultVerifyAck")]
  public class JuxianzhuangFightResultVerifyAck : global::ProtoBuf.IExtensible {
    private int _Result;
    private int _ChallengeNumLeft;
    private ProFightDropInfo _DropInfo;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ChallengeNumLeft", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int ChallengeNumLeft {
      get { return _ChallengeNumLeft; }
      set { _ChallengeNumLeft = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"DropInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public ProFightDropInfo DropInfo {
      get { return _DropInfo; }
      set { _DropInfo = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Its one field is the event selector. With it false the whole message body is empty.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"JuxianzhuangChallengeNumRefreshReq")]
  public class JuxianzhuangChallengeNumRefreshReq : global::ProtoBuf.IExtensible {
    private bool _IsDefaultActive;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"IsDefaultActive", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool IsDefaultActive {
      get { return _IsDefaultActive; }
      set { _IsDefaultActive = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Result is required; both counters are optional and read as 0 when absent.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"JuxianzhuangChallengeNumRefreshAck")]
  public class JuxianzhuangChallengeNumRefreshAck : global::ProtoBuf.IExtensible {
    private int _Result;
    private int _ChallengeNumLeft;
    private int _ChallengeNumSupply;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ChallengeNumLeft", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int ChallengeNumLeft {
      get { return _ChallengeNumLeft; }
      set { _ChallengeNumLeft = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"ChallengeNumSupply", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int ChallengeNumSupply {
      get { return _ChallengeNumSupply; }
      set { _ChallengeNumSupply = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// IsDefaultActive is field 3 here but field 1 in JuxianzhuangFightResultVerifyReq and
  /// JuxianzhuangChallengeNumRefreshReq. Field numbers are local to each message, so each must
  /// match the peer's definition of that message.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"JuxianzhuangSweepReq")]
  public class JuxianzhuangSweepReq : global::ProtoBuf.IExtensible {
    private int _InstanceId;
    private int _LevelId;
    private bool _IsDefaultActive;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"InstanceId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int InstanceId {
      get { return _InstanceId; }
      set { _InstanceId = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"LevelId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int LevelId {
      get { return _LevelId; }
      set { _LevelId = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"IsDefaultActive", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool IsDefaultActive {
      get { return _IsDefaultActive; }
      set { _IsDefaultActive = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Reply to a Juxianzhuang sweep: a required result, the remaining challenge count and a
  /// never-null list of drops.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"JuxianzhuangSweepAck")]
  public class JuxianzhuangSweepAck : global::ProtoBuf.IExtensible {
    private int _Result;
    private int _ChallengeNumLeft;
    private readonly global::System.Collections.Generic.List<ProFightDropInfo> _DropInfo = new global::System.Collections.Generic.List<ProFightDropInfo>();
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ChallengeNumLeft", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int ChallengeNumLeft {
      get { return _ChallengeNumLeft; }
      set { _ChallengeNumLeft = value; }
    }
    [global::ProtoBuf.ProtoMember(3, Name=@"DropInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProFightDropInfo> DropInfo {
      get { return _DropInfo; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Empty request; it serializes to zero bytes.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ActiveInstanceInfoReq")]
  public class ActiveInstanceInfoReq : global::ProtoBuf.IExtensible {
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Returns a never-null list of active instances; an empty list writes nothing.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ActiveInstanceInfoAck")]
  public class ActiveInstanceInfoAck : global::ProtoBuf.IExtensible {
    private readonly global::System.Collections.Generic.List<ProPVEActiveInstanceInfo> _InstanceInfo = new global::System.Collections.Generic.List<ProPVEActiveInstanceInfo>();
    [global::ProtoBuf.ProtoMember(1, Name=@"InstanceInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProPVEActiveInstanceInfo> InstanceInfo {
      get { return _InstanceInfo; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Result of the PVE fight result acks: 0 is a win.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"PVEFightResult")]
  public enum PVEFightResult
  {
    /// <summary>
    /// The only value listed. The Result fields are typed int rather than this enum, so any other
    /// code arrives without an enum check.
    /// </summary>
    [global::ProtoBuf.ProtoEnum(Name=@"PVEFightResult_Win", Value=0)]
    PVEFightResult_Win = 0,
  }

  /// <summary>
  /// State of a star box in ProPveInstanceDifficultInfo.BoxState.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"BoxState")]
  public enum BoxState
  {
    /// <summary>
    /// The value a reader of ProPveInstanceDifficultInfo.BoxState gets for 0. Because that list
    /// holds ints, 0 entries are still written.
    /// </summary>
    [global::ProtoBuf.ProtoEnum(Name=@"BoxState_Locked", Value=0)]
    BoxState_Locked = 0,
    /// <summary>
    /// Value 1 in BoxState entries.
    /// </summary>
    [global::ProtoBuf.ProtoEnum(Name=@"BoxState_Ready", Value=1)]
    BoxState_Ready = 1,
    /// <summary>
    /// Value 2 in BoxState entries. Nothing in these types keeps a box from moving between states
    /// in any order.
    /// </summary>
    [global::ProtoBuf.ProtoEnum(Name=@"BoxState_Got", Value=2)]
    BoxState_Got = 2,
  }

}

#pragma warning restore 1591
