#pragma warning disable 1591

namespace Quaterex.ProjectM.Protocol {
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ProItemInfo")]
  public class ProItemInfo : global::ProtoBuf.IExtensible {
    private int _ItemId;
    private uint _ItemNum;
    /// <summary>
    /// Tag 1 is encoded as a two's-complement varint, so ItemId 5 goes out as 0x08 0x05, where 0x08
    /// is (1&lt;&lt;3)|0. A negative id such as -1 is sign-extended to 64 bits and takes ten bytes.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ItemId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int ItemId {
      get { return _ItemId; }
      set { _ItemId = value; }
    }
    /// <summary>
    /// When ItemNum is 0 it is not written. A reader that finds tag 2 missing sees 0 and cannot
    /// tell it from an explicit zero.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ItemNum", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public uint ItemNum {
      get { return _ItemNum; }
      set { _ItemNum = value; }
    }
    /// <summary>
    /// protobuf-net keeps fields with unknown tags here while reading and writes them back when
    /// serializing. GetExtensionObject creates this holder only when createIfMissing is true.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Type 1 replaces the whole item list, 2 takes ItemNum away from each item, 3 adds it.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ItemUpdateNtf")]
  public class ItemUpdateNtf : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Type 0 is the default and is left off the wire.
    /// </summary>
    private int _Type;
    /// <summary>
    /// The list is created up front and has no setter, so ItemList is never null. protobuf-net
    /// appends decoded entries to this list, and an empty list writes nothing.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ProItemInfo> _ItemList = new global::System.Collections.Generic.List<ProItemInfo>();
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int Type {
      get { return _Type; }
      set { _Type = value; }
    }
    [global::ProtoBuf.ProtoMember(2, Name=@"ItemList", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProItemInfo> ItemList {
      get { return _ItemList; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ItemUseReq")]
  public class ItemUseReq : global::ProtoBuf.IExtensible {
    private int _ItemId;
    private uint _ItemNum;
    /// <summary>
    /// The tags and formats match ProItemInfo, so bytes written for one type decode as the other.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ItemId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int ItemId {
      get { return _ItemId; }
      set { _ItemId = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ItemNum", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint ItemNum {
      get { return _ItemNum; }
      set { _ItemNum = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ItemUseAck")]
  public class ItemUseAck : global::ProtoBuf.IExtensible {
    private int _Result;
    private readonly global::System.Collections.Generic.List<ProDropItemInfo> _ItemList = new global::System.Collections.Generic.List<ProDropItemInfo>();
    /// <summary>
    /// IsRequired = true makes Result be written even at 0, so a zero result still costs 0x08 0x00.
    /// </summary>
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

}

#pragma warning restore 1591
