#pragma warning disable 1591

namespace Quaterex.ProjectM.Protocol {
  /// <summary>
  /// One player row in an arena list, used by ArenaInfoAck.PlayerNearby and
  /// ArenaTopRankAck.TopPlayers; its PlayerUserId and Rank have the same names and types as the two
  /// fields of ArenaPVPFightReq. Serializable only opens the private fields to .NET runtime
  /// serialization and has no effect on the protobuf encoding.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ProArenaPlayerRankInfo")]
  public class ProArenaPlayerRankInfo : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Starts as an empty string, so a message without tag 1 reads back as "" rather than null;
    /// with DefaultValue("") an empty id is also left off the wire, and a null assigned here is not
    /// written either, so empty, null and absent all reach the reader as "".
    /// </summary>
    private string _PlayerUserId = "";
    private string _PlayerName = "";
    /// <summary>
    /// A uint with TwosComplement is a plain varint: level 1 takes one byte after the key, and
    /// level 300 takes two, 0xAC 0x02, from its 7-bit groups 0101100 and 0000010 written low group
    /// first.
    /// </summary>
    private uint _PlayerLevel;
    /// <summary>
    /// A signed int as a plain varint: a negative rank such as -1 is sign-extended to 64 bits and
    /// costs ten bytes, while a rank of 0 equals the declared default and is not written at all.
    /// </summary>
    private int _Rank;
    /// <summary>
    /// Readonly and exposed by a getter only: protobuf-net appends decoded elements to this
    /// existing list, so BattleTeam is never null and callers fill it with Add instead of assigning
    /// a new list.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ProBattleSlotInfo> _BattleTeam = new global::System.Collections.Generic.List<ProBattleSlotInfo>();
    /// <summary>
    /// Field 1 in the default string format is length-delimited, so its key byte is (1 &lt;&lt; 3)
    /// | 2 = 0x0A; changing any ProtoMember number breaks exchange with a peer that still uses the
    /// old number, while the Name only labels the member.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"PlayerUserId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string PlayerUserId {
      get { return _PlayerUserId; }
      set { _PlayerUserId = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"PlayerName", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string PlayerName {
      get { return _PlayerName; }
      set { _PlayerName = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"PlayerLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint PlayerLevel {
      get { return _PlayerLevel; }
      set { _PlayerLevel = value; }
    }
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"Rank", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int Rank {
      get { return _Rank; }
      set { _Rank = value; }
    }
    /// <summary>
    /// Repeated field without packing: each ProBattleSlotInfo is written as its own
    /// length-delimited entry under key (5 &lt;&lt; 3) | 2 = 0x2A, in list order, and an empty list
    /// writes nothing.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5, Name=@"BattleTeam", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProBattleSlotInfo> BattleTeam {
      get { return _BattleTeam; }
    }
    /// <summary>
    /// Holds fields whose tags this class does not declare; GetExtensionObject creates the holder
    /// on demand only when createIfMissing is true and may otherwise return null, so unknown fields
    /// from a peer survive a read and a later write of the same object.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    /// <summary>
    /// Explicit interface implementation, so the method is reached only through an IExtensible
    /// reference and stays off the class's public members.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Index is the opponent's place in the list, sent back in KognfuRobPVPFightReq.Index.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ProKongfuRobPlayerInfo")]
  public class ProKongfuRobPlayerInfo : global::ProtoBuf.IExtensible {
    /// <summary>
    /// With DefaultValue 0, the first opponent's Index of 0 is omitted on the wire and read back as
    /// 0 from the field initializer, so zero and absence decode alike.
    /// </summary>
    private uint _Index;
    /// <summary>
    /// A bool in the default format is a varint of 0 or 1; false is the default and is not written,
    /// so a missing tag 2 means false.
    /// </summary>
    private bool _IsRobotNpc;
    private string _PlayerName = "";
    private uint _PlayerLevel;
    private readonly global::System.Collections.Generic.List<ProBattleSlotInfo> _BattleTeam = new global::System.Collections.Generic.List<ProBattleSlotInfo>();
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Index", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint Index {
      get { return _Index; }
      set { _Index = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"IsRobotNpc", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool IsRobotNpc {
      get { return _IsRobotNpc; }
      set { _IsRobotNpc = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"PlayerName", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string PlayerName {
      get { return _PlayerName; }
      set { _PlayerName = value; }
    }
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"PlayerLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint PlayerLevel {
      get { return _PlayerLevel; }
      set { _PlayerLevel = value; }
    }
    [global::ProtoBuf.ProtoMember(5, Name=@"BattleTeam", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProBattleSlotInfo> BattleTeam {
      get { return _BattleTeam; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// A full fight description: a seed, a result code and two team lists. PVPRecordReplayAck returns
  /// it as Record, and ArenaPVPFightAck and KognfuRobPVPFightAck return it as FightInfo, so a
  /// change here reaches all three.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ProPVPFightInfo")]
  public class ProPVPFightInfo : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Signed int: a negative seed costs ten bytes under TwosComplement, and a seed of 0 is skipped
    /// on write yet still reads back as 0.
    /// </summary>
    private int _RandomSeed;
    /// <summary>
    /// Unlike the required Result of the acknowledgements, this one is optional with default 0, so
    /// a zero result never appears on the wire.
    /// </summary>
    private int _Result;
    /// <summary>
    /// Team0 and Team1 sit under separate tags, 3 and 4, so each keeps its own order and entries
    /// never move between them; both start empty and receive appended elements on read.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ProBattleSlotInfo> _Team0 = new global::System.Collections.Generic.List<ProBattleSlotInfo>();
    private readonly global::System.Collections.Generic.List<ProBattleSlotInfo> _Team1 = new global::System.Collections.Generic.List<ProBattleSlotInfo>();
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"RandomSeed", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int RandomSeed {
      get { return _RandomSeed; }
      set { _RandomSeed = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    [global::ProtoBuf.ProtoMember(3, Name=@"Team0", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProBattleSlotInfo> Team0 {
      get { return _Team0; }
    }
    [global::ProtoBuf.ProtoMember(4, Name=@"Team1", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProBattleSlotInfo> Team1 {
      get { return _Team1; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// What a fight yields: a level change and a list of random drops. PVPFightResultNtf,
  /// ArenaPVPFightAck and KognfuRobPVPFightAck each carry one as DropInfo, and each may leave it
  /// null.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ProPVPFightDropInfo")]
  public class ProPVPFightDropInfo : global::ProtoBuf.IExtensible {
    /// <summary>
    /// The class ties IsPlayerLevelUp to the two level fields in no way; whoever builds the message
    /// sets all three.
    /// </summary>
    private bool _IsPlayerLevelUp;
    /// <summary>
    /// These levels are int while the player-list classes use uint PlayerLevel; for any level from
    /// 0 to int.MaxValue both types give the same varint bytes, so copying between them needs only
    /// a cast.
    /// </summary>
    private int _OrgPlayerLevel;
    private int _NewPlayerLevel;
    /// <summary>
    /// Repeated ProDropItemInfo under tag 4; an empty list writes nothing and reads back as the
    /// empty list created here.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ProDropItemInfo> _RandomDrop = new global::System.Collections.Generic.List<ProDropItemInfo>();
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"IsPlayerLevelUp", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool IsPlayerLevelUp {
      get { return _IsPlayerLevelUp; }
      set { _IsPlayerLevelUp = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"OrgPlayerLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int OrgPlayerLevel {
      get { return _OrgPlayerLevel; }
      set { _OrgPlayerLevel = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"NewPlayerLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int NewPlayerLevel {
      get { return _NewPlayerLevel; }
      set { _NewPlayerLevel = value; }
    }
    [global::ProtoBuf.ProtoMember(4, Name=@"RandomDrop", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProDropItemInfo> RandomDrop {
      get { return _RandomDrop; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// One fight record in PVPRecordListAck; its InstanceId asks for the replay (PVPRecordReplayReq).
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ProPVPRecordListBriefInfo")]
  public class ProPVPRecordListBriefInfo : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Same ulong type as PVPRecordReplayReq.InstanceId, so the value passes across unchanged; as a
    /// varint an id of 2^63 or above takes ten bytes.
    /// </summary>
    private ulong _InstanceId;
    private long _FightTime;
    private string _EnemyName = "";
    private int _EnemyTeamLeaderCardId;
    private int _SelfTeamIndex;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"InstanceId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(ulong))]
    public ulong InstanceId {
      get { return _InstanceId; }
      set { _InstanceId = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"FightTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long FightTime {
      get { return _FightTime; }
      set { _FightTime = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"EnemyName", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string EnemyName {
      get { return _EnemyName; }
      set { _EnemyName = value; }
    }
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"EnemyTeamLeaderCardId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int EnemyTeamLeaderCardId {
      get { return _EnemyTeamLeaderCardId; }
      set { _EnemyTeamLeaderCardId = value; }
    }
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"SelfTeamIndex", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int SelfTeamIndex {
      get { return _SelfTeamIndex; }
      set { _SelfTeamIndex = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// A request carrying one id; with DemoEnemyId 0 the body is empty, since zero equals the default
  /// and is not written.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PVPDemoFightStartReq")]
  public class PVPDemoFightStartReq : global::ProtoBuf.IExtensible {
    private int _DemoEnemyId;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"DemoEnemyId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int DemoEnemyId {
      get { return _DemoEnemyId; }
      set { _DemoEnemyId = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// A notification holding only DropInfo; when DropInfo is null nothing is written and the
  /// receiver reads null, so handlers check it before use.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PVPFightResultNtf")]
  public class PVPFightResultNtf : global::ProtoBuf.IExtensible {
    private ProPVPFightDropInfo _DropInfo;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"DropInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public ProPVPFightDropInfo DropInfo {
      get { return _DropInfo; }
      set { _DropInfo = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Index here is a signed int, unlike the uint Index of KognfuRobPVPFightReq; an index of 0 goes
  /// out as an empty body and decodes back to 0.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PVPFightChooseDropItemReq")]
  public class PVPFightChooseDropItemReq : global::ProtoBuf.IExtensible {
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

  /// <summary>
  /// PVPFightType is uint here but int in PVPRecordListReq; both are varints, so the same
  /// non-negative number encodes to identical bytes and moves between them with a cast.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PVPFightNewRecordNtf")]
  public class PVPFightNewRecordNtf : global::ProtoBuf.IExtensible {
    private uint _PVPFightType;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"PVPFightType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint PVPFightType {
      get { return _PVPFightType; }
      set { _PVPFightType = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PVPRecordListReq")]
  public class PVPRecordListReq : global::ProtoBuf.IExtensible {
    private int _PVPFightType;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"PVPFightType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int PVPFightType {
      get { return _PVPFightType; }
      set { _PVPFightType = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// The list of brief fight records, each element its own tag-1 entry in order; an empty list
  /// gives an empty body and decodes to the empty list.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PVPRecordListAck")]
  public class PVPRecordListAck : global::ProtoBuf.IExtensible {
    private readonly global::System.Collections.Generic.List<ProPVPRecordListBriefInfo> _RecordList = new global::System.Collections.Generic.List<ProPVPRecordListBriefInfo>();
    [global::ProtoBuf.ProtoMember(1, Name=@"RecordList", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProPVPRecordListBriefInfo> RecordList {
      get { return _RecordList; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Its InstanceId is taken from ProPVPRecordListBriefInfo.InstanceId; an id of 0 equals the
  /// default and is not sent.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PVPRecordReplayReq")]
  public class PVPRecordReplayReq : global::ProtoBuf.IExtensible {
    private ulong _InstanceId;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"InstanceId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(ulong))]
    public ulong InstanceId {
      get { return _InstanceId; }
      set { _InstanceId = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Record is null when tag 1 is absent, so a reply without a record decodes without error and
  /// leaves the null check to the caller.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PVPRecordReplayAck")]
  public class PVPRecordReplayAck : global::ProtoBuf.IExtensible {
    private ProPVPFightInfo _Record;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Record", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public ProPVPFightInfo Record {
      get { return _Record; }
      set { _Record = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Has no fields: its body serializes to zero bytes, and the message is known only by the id
  /// ProtoProvider assigns to its type.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ArenaInfoReq")]
  public class ArenaInfoReq : global::ProtoBuf.IExtensible {
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Arena status: the player's own rank, challenge counts and the nearby players as
  /// ProArenaPlayerRankInfo rows.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ArenaInfoAck")]
  public class ArenaInfoAck : global::ProtoBuf.IExtensible {
    private int _CurrentRank;
    /// <summary>
    /// ChallengeNumLeft is uint here and in ArenaPVPFightAck, while ChallengeNumSupply is int here
    /// and in ArenaChallengeNumRefreshAck; each keeps one type across messages.
    /// </summary>
    private uint _ChallengeNumLeft;
    private int _ChallengeNumSupply;
    private readonly global::System.Collections.Generic.List<ProArenaPlayerRankInfo> _PlayerNearby = new global::System.Collections.Generic.List<ProArenaPlayerRankInfo>();
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"CurrentRank", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int CurrentRank {
      get { return _CurrentRank; }
      set { _CurrentRank = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ChallengeNumLeft", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint ChallengeNumLeft {
      get { return _ChallengeNumLeft; }
      set { _ChallengeNumLeft = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"ChallengeNumSupply", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int ChallengeNumSupply {
      get { return _ChallengeNumSupply; }
      set { _ChallengeNumSupply = value; }
    }
    [global::ProtoBuf.ProtoMember(4, Name=@"PlayerNearby", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProArenaPlayerRankInfo> PlayerNearby {
      get { return _PlayerNearby; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Names one arena opponent by the same PlayerUserId and Rank pair that ProArenaPlayerRankInfo
  /// carries; an empty id and a rank of 0 are both omitted.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ArenaPVPFightReq")]
  public class ArenaPVPFightReq : global::ProtoBuf.IExtensible {
    private string _PlayerUserId = "";
    private int _Rank;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"PlayerUserId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string PlayerUserId {
      get { return _PlayerUserId; }
      set { _PlayerUserId = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Rank", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int Rank {
      get { return _Rank; }
      set { _Rank = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// The arena fight answer: a required Result, rank changes before and after, the remaining
  /// challenge count, an award value and the nested fight and drop data.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ArenaPVPFightAck")]
  public class ArenaPVPFightAck : global::ProtoBuf.IExtensible {
    private int _Result;
    private uint _ChallengeNumLeft;
    private int _OldRank;
    private int _NewRank;
    private int _OldHighestRank;
    private int _HighestRankAward;
    private ProPVPFightInfo _FightInfo;
    private ProPVPFightDropInfo _DropInfo;
    /// <summary>
    /// IsRequired makes protobuf-net write Result even when it is 0, so every serialized
    /// acknowledgement holds tag 1: key byte 0x08 then the varint, two bytes for a zero result
    /// instead of none; the other Result fields marked IsRequired behave the same.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ChallengeNumLeft", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint ChallengeNumLeft {
      get { return _ChallengeNumLeft; }
      set { _ChallengeNumLeft = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"OldRank", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int OldRank {
      get { return _OldRank; }
      set { _OldRank = value; }
    }
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"NewRank", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int NewRank {
      get { return _NewRank; }
      set { _NewRank = value; }
    }
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"OldHighestRank", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int OldHighestRank {
      get { return _OldHighestRank; }
      set { _OldHighestRank = value; }
    }
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"HighestRankAward", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int HighestRankAward {
      get { return _HighestRankAward; }
      set { _HighestRankAward = value; }
    }
    /// <summary>
    /// FightInfo and DropInfo are optional nested messages with no default: a null is not written,
    /// so a reply with only Result decodes with both left null.
    /// </summary>
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"FightInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public ProPVPFightInfo FightInfo {
      get { return _FightInfo; }
      set { _FightInfo = value; }
    }
    [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"DropInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public ProPVPFightDropInfo DropInfo {
      get { return _DropInfo; }
      set { _DropInfo = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Empty request: the body is zero bytes, and the answer's ChallengeNumSupply is the int field
  /// that ArenaInfoAck also carries.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ArenaChallengeNumRefreshReq")]
  public class ArenaChallengeNumRefreshReq : global::ProtoBuf.IExtensible {
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ArenaChallengeNumRefreshAck")]
  public class ArenaChallengeNumRefreshAck : global::ProtoBuf.IExtensible {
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
  /// Empty request; the matching ArenaTopRankAck returns rows of the same ProArenaPlayerRankInfo
  /// type that ArenaInfoAck uses for nearby players.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ArenaTopRankReq")]
  public class ArenaTopRankReq : global::ProtoBuf.IExtensible {
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ArenaTopRankAck")]
  public class ArenaTopRankAck : global::ProtoBuf.IExtensible {
    private readonly global::System.Collections.Generic.List<ProArenaPlayerRankInfo> _TopPlayers = new global::System.Collections.Generic.List<ProArenaPlayerRankInfo>();
    [global::ProtoBuf.ProtoMember(1, Name=@"TopPlayers", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProArenaPlayerRankInfo> TopPlayers {
      get { return _TopPlayers; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Both fields are signed ints with default 0; a request for fragment index 0 omits tag 2
  /// entirely, and the reader still sees 0.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"KongfuRobPlayerListReq")]
  public class KongfuRobPlayerListReq : global::ProtoBuf.IExtensible {
    private int _KongfuId;
    private int _KongfuFragmentIndex;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"KongfuId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int KongfuId {
      get { return _KongfuId; }
      set { _KongfuId = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"KongfuFragmentIndex", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int KongfuFragmentIndex {
      get { return _KongfuFragmentIndex; }
      set { _KongfuFragmentIndex = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// BonusTaken has one bit per winning-streak box already taken.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"KongfuRobPlayerListAck")]
  public class KongfuRobPlayerListAck : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Opponents in list order; ProKongfuRobPlayerInfo.Index carries each one's place, which
    /// KognfuRobPVPFightReq sends back.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ProKongfuRobPlayerInfo> _PlayerList = new global::System.Collections.Generic.List<ProKongfuRobPlayerInfo>();
    /// <summary>
    /// A uint holds up to 32 such bits; a value of 5, binary 101, has two bits set, so two boxes
    /// are taken, and 0, no box taken, is omitted on the wire.
    /// </summary>
    private uint _BonusTaken;
    private int _WinningStreakCount;
    [global::ProtoBuf.ProtoMember(1, Name=@"PlayerList", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProKongfuRobPlayerInfo> PlayerList {
      get { return _PlayerList; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"BonusTaken", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint BonusTaken {
      get { return _BonusTaken; }
      set { _BonusTaken = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"WinningStreakCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int WinningStreakCount {
      get { return _WinningStreakCount; }
      set { _WinningStreakCount = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Empty request with no fields, so its body is zero bytes.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"KongfuRobRefreshReq")]
  public class KongfuRobRefreshReq : global::ProtoBuf.IExtensible {
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Empty request with no fields; its answer reports a Result and the end time of the avoidance
  /// period.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"KongfuRobAvoidingFightReq")]
  public class KongfuRobAvoidingFightReq : global::ProtoBuf.IExtensible {
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"KongfuRobAvoidingFightAck")]
  public class KongfuRobAvoidingFightAck : global::ProtoBuf.IExtensible {
    private int _Result;
    /// <summary>
    /// Signed 64-bit varint, the same type as AvoidFightEndTime in KognfuRobPVPFightAck; a value of
    /// 0 is not written and reads back as 0.
    /// </summary>
    private long _AvoidFightEndTime;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"AvoidFightEndTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long AvoidFightEndTime {
      get { return _AvoidFightEndTime; }
      set { _AvoidFightEndTime = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// BonusIndex is uint; with the default 0 omitted, asking for the box at index 0 sends an empty
  /// body.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"KongfuRobWinningStreakBonusReq")]
  public class KongfuRobWinningStreakBonusReq : global::ProtoBuf.IExtensible {
    private uint _BonusIndex;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"BonusIndex", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint BonusIndex {
      get { return _BonusIndex; }
      set { _BonusIndex = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// The items granted for a bonus box as repeated ProDropItemInfo under tag 2, with the required
  /// Result before them.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"KongfuRobWinningStreakBonusAck")]
  public class KongfuRobWinningStreakBonusAck : global::ProtoBuf.IExtensible {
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
  /// Index is uint like ProKongfuRobPlayerInfo.Index, so a value copied from the list needs no
  /// cast.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"KognfuRobPVPFightReq")]
  public class KognfuRobPVPFightReq : global::ProtoBuf.IExtensible {
    private uint _Index;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Index", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint Index {
      get { return _Index; }
      set { _Index = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// The kongfu-rob fight answer: a required Result, an optional end time, fight data, drops and
  /// one KongfuFragment item; each nested message may be null when its tag is absent.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"KognfuRobPVPFightAck")]
  public class KognfuRobPVPFightAck : global::ProtoBuf.IExtensible {
    private int _Result;
    private long _AvoidFightEndTime;
    private ProPVPFightInfo _FightInfo;
    private ProPVPFightDropInfo _DropInfo;
    /// <summary>
    /// A single ProDropItemInfo rather than a list, so at most one fragment is reported per fight;
    /// a repeated tag 5 on read is merged by protobuf-net into this one object rather than kept as
    /// a second item.
    /// </summary>
    private ProDropItemInfo _KongfuFragment;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"AvoidFightEndTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long AvoidFightEndTime {
      get { return _AvoidFightEndTime; }
      set { _AvoidFightEndTime = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"FightInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public ProPVPFightInfo FightInfo {
      get { return _FightInfo; }
      set { _FightInfo = value; }
    }
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"DropInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public ProPVPFightDropInfo DropInfo {
      get { return _DropInfo; }
      set { _DropInfo = value; }
    }
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"KongfuFragment", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public ProDropItemInfo KongfuFragment {
      get { return _KongfuFragment; }
      set { _KongfuFragment = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

}

#pragma warning restore 1591
