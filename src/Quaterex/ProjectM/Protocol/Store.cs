#pragma warning disable 1591

namespace Quaterex.ProjectM.Protocol {
  /// <summary>
  /// Entry type for MallRechargeAck.RechargeList, pairing a recharge config id with its
  /// HasRecharged flag.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ProRechargeInfo")]
  public class ProRechargeInfo : global::ProtoBuf.IExtensible {
    private int _RechargeConfigId;
    private bool _HasRecharged;
    /// <summary>
    /// TwosComplement writes the int as a plain varint: 5 takes one byte, but any negative value
    /// takes ten. With DefaultValue(0), a value of 0 is not written at all and reads back as 0 from
    /// the field's initial state.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"RechargeConfigId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int RechargeConfigId {
      get { return _RechargeConfigId; }
      set { _RechargeConfigId = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"HasRecharged", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool HasRecharged {
      get { return _HasRecharged; }
      set { _HasRecharged = value; }
    }
    /// <summary>
    /// Holds data for tags this class does not declare; it stays null until the serializer asks
    /// GetExtensionObject to create it with createIfMissing true.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Carries only the shop type, and a ShopType of 0 is omitted on the wire, so that request is
  /// sent as an empty message.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ShopListReq")]
  public class ShopListReq : global::ProtoBuf.IExtensible {
    private int _ShopType;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ShopType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int ShopType {
      get { return _ShopType; }
      set { _ShopType = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// CardInsIdList holds the drawn cards' instance ids as decimal strings.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MallGachaAck")]
  public class MallGachaAck : global::ProtoBuf.IExtensible {
    private int _Result;
    private int _SuperRareGachaOutBurstCount;
    /// <summary>
    /// Created here so CardInsIdList is never null; when field 3 is absent the list just stays
    /// empty.
    /// </summary>
    private readonly global::System.Collections.Generic.List<string> _CardInsIdList = new global::System.Collections.Generic.List<string>();
    /// <summary>
    /// IsRequired makes Result always written, even when it is 0, unlike the optional ints that
    /// drop a zero value.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"SuperRareGachaOutBurstCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int SuperRareGachaOutBurstCount {
      get { return _SuperRareGachaOutBurstCount; }
      set { _SuperRareGachaOutBurstCount = value; }
    }
    /// <summary>
    /// Repeated field 3: each string is written as its own tagged entry in list order, and an empty
    /// list writes nothing.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, Name=@"CardInsIdList", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<string> CardInsIdList {
      get { return _CardInsIdList; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MallRechargeReq")]
  public class MallRechargeReq : global::ProtoBuf.IExtensible {
    private int _RechargeId;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"RechargeId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int RechargeId {
      get { return _RechargeId; }
      set { _RechargeId = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MallRechargeAck")]
  public class MallRechargeAck : global::ProtoBuf.IExtensible {
    private int _Result;
    private int _VIPLevel;
    private int _RechargeNum;
    /// <summary>
    /// Created here so RechargeList is never null, and it stays empty when field 4 is absent.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ProRechargeInfo> _RechargeList = new global::System.Collections.Generic.List<ProRechargeInfo>();
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"VIPLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int VIPLevel {
      get { return _VIPLevel; }
      set { _VIPLevel = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"RechargeNum", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int RechargeNum {
      get { return _RechargeNum; }
      set { _RechargeNum = value; }
    }
    /// <summary>
    /// Each ProRechargeInfo is written as a nested, length-prefixed message under tag 4.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4, Name=@"RechargeList", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProRechargeInfo> RechargeList {
      get { return _RechargeList; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Declares no fields, so it serializes to zero bytes; the message type alone makes up the
  /// request.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MallRechargeOrderSerialReq")]
  public class MallRechargeOrderSerialReq : global::ProtoBuf.IExtensible {
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MallRechargeOrderSerialAck")]
  public class MallRechargeOrderSerialAck : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Starts as an empty string rather than null, so an ack without field 1 still gives a non-null
    /// OrderSerial.
    /// </summary>
    private string _OrderSerial = "";
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"OrderSerial", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string OrderSerial {
      get { return _OrderSerial; }
      set { _OrderSerial = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

}

#pragma warning restore 1591
