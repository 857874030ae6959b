#pragma warning disable 1591

namespace Quaterex.ProjectM.Protocol {
  /// <summary>
  /// Pairs two ints at tags 1 and 2. Both carry DefaultValue 0, so a zero Type or Value is left off
  /// the wire, and a receiver cannot tell a sent zero from an absent field.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ProCurrencyInfo")]
  public class ProCurrencyInfo : global::ProtoBuf.IExtensible {
    private int _Type;
    private int _Value;
    /// <summary>
    /// TwosComplement writes a plain varint, so a Value of 100 costs one tag byte plus one value
    /// byte. A negative int is sign-extended to 64 bits and always takes ten value bytes.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int Type {
      get { return _Type; }
      set { _Type = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Value", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int Value {
      get { return _Value; }
      set { _Value = value; }
    }
    /// <summary>
    /// Holds fields read with tags this class does not declare. Extensible.GetExtensionObject
    /// creates it only when createIfMissing is true, and protobuf-net writes its contents back out,
    /// so unknown data survives a decode and re-encode.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// An item given to the player: Type is an ItemType value.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ProDropItemInfo")]
  public class ProDropItemInfo : global::ProtoBuf.IExtensible {
    private int _Type;
    private int _Id;
    /// <summary>
    /// Num is a uint sent as an unsigned varint, so values up to uint.MaxValue fit in five bytes
    /// and a negative count cannot be expressed.
    /// </summary>
    private uint _Num;
    private int _KongfuIndex;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int Type {
      get { return _Type; }
      set { _Type = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int Id {
      get { return _Id; }
      set { _Id = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"Num", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint Num {
      get { return _Num; }
      set { _Num = value; }
    }
    /// <summary>
    /// KongfuIndex at tag 4 defaults to 0, so an item sent with index 0 and one sent without the
    /// field decode identically.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"KongfuIndex", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int KongfuIndex {
      get { return _KongfuIndex; }
      set { _KongfuIndex = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Bundles level, experience, money and point totals with two repeated lists. The bool and the
  /// two level ints are separate fields, and nothing here keeps IsPlayerLevelUp consistent with
  /// OrgPlayerLevel and NewPlayerLevel, so a sender has to set all three itself.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ProFightDropInfo")]
  public class ProFightDropInfo : global::ProtoBuf.IExtensible {
    private bool _IsPlayerLevelUp;
    private int _OrgPlayerLevel;
    private int _NewPlayerLevel;
    private int _PlayerExp;
    private int _GameMoney;
    private int _LegacyPoint;
    /// <summary>
    /// Both lists are created with the object and exposed only through getters, so they are never
    /// null. protobuf-net fills them by adding to these same instances, so merging into an existing
    /// object appends to the lists rather than replacing them.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ProDropItemInfo> _ItemDrop = new global::System.Collections.Generic.List<ProDropItemInfo>();
    private readonly global::System.Collections.Generic.List<ProCardExpInfo> _CardExp = new global::System.Collections.Generic.List<ProCardExpInfo>();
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
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"PlayerExp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int PlayerExp {
      get { return _PlayerExp; }
      set { _PlayerExp = value; }
    }
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"GameMoney", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int GameMoney {
      get { return _GameMoney; }
      set { _GameMoney = value; }
    }
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"LegacyPoint", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int LegacyPoint {
      get { return _LegacyPoint; }
      set { _LegacyPoint = value; }
    }
    /// <summary>
    /// Each element is written as its own length-prefixed tag 7 entry. An empty list writes nothing
    /// and still decodes as an empty list rather than null.
    /// </summary>
    [global::ProtoBuf.ProtoMember(7, Name=@"ItemDrop", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProDropItemInfo> ItemDrop {
      get { return _ItemDrop; }
    }
    [global::ProtoBuf.ProtoMember(8, Name=@"CardExp", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProCardExpInfo> CardExp {
      get { return _CardExp; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ProCardExpInfo")]
  public class ProCardExpInfo : global::ProtoBuf.IExtensible {
    private ulong _CardInstanceId;
    private int _Exp;
    /// <summary>
    /// CardInstanceId is an unsigned 64-bit varint of one to ten bytes, and an id of 0 is the
    /// default and is omitted.
    /// </summary>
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
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// X and Y are both optional with default 0, so the point (0,0) encodes to zero bytes. The point
  /// (3,-1) costs two bytes for X and eleven for Y, because the negative value is sign-extended.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ProVector2D")]
  public class ProVector2D : global::ProtoBuf.IExtensible {
    private int _X;
    private int _Y;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"X", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int X {
      get { return _X; }
      set { _X = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Y", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int Y {
      get { return _Y; }
      set { _Y = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

}

#pragma warning restore 1591
