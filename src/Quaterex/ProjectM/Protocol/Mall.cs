#pragma warning disable 1591

namespace Quaterex.ProjectM.Protocol {
  /// <summary>
  /// Request that carries only the mall item type to list. Its single tag is marked IsRequired, so
  /// protobuf-net writes it even when it is 0; type 0 gives the two-byte body 0x08 0x00.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MallItemListReq")]
  public class MallItemListReq : global::ProtoBuf.IExtensible {
    private int _MallItemType;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"MallItemType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int MallItemType {
      get { return _MallItemType; }
      set { _MallItemType = value; }
    }
    /// <summary>
    /// Holds wire fields that this contract has no member for, so serializing the object again
    /// keeps them; it stays null until something asks for it to be created.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    /// <summary>
    /// Explicit interface member that protobuf-net calls; the shared helper allocates the holder
    /// only when createIfMissing is true.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)       { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
  /// <summary>
  /// Reply that lists mall items. The list is tag 1 and MallItemType is tag 2, so the items are
  /// written first, but readers accept the fields in any order.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MallItemListAck")]
  public class MallItemListAck : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Read-only and created with the object, so ItemList is never null. protobuf-net fills it by
    /// adding to this instance, so deserializing into an object that already holds items appends to
    /// them rather than replacing them.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ProMallItem> _ItemList = new global::System.Collections.Generic.List<ProMallItem>();
    private int _MallItemType;
    /// <summary>
    /// Repeated message field with no IsRequired, so an empty list writes nothing. Each ProMallItem
    /// is written as its own length-prefixed entry under key 0x0A, which is tag 1 with wire type 2.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, Name=@"ItemList", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProMallItem> ItemList {
      get { return _ItemList; }
    }
  
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"MallItemType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int MallItemType {
      get { return _MallItemType; }
      set { _MallItemType = value; }
    }
  
    /// <summary>
    /// One listed entry. Only MallItemId and MallItemName are required; every other member carries
    /// a DefaultValue, so a 0 or an empty tag string is left off the wire, and a reader that finds
    /// the field absent keeps the initial value, which matches that default.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ProMallItem")]
    public class ProMallItem : global::ProtoBuf.IExtensible {
      private int _MallItemId;
      /// <summary>
      /// Has no initialiser, so a freshly built item holds null here until it is set or read from
      /// the wire.
      /// </summary>
      private string _MallItemName;
      /// <summary>
      /// Starts as the empty string to agree with the DefaultValue("") below, so an omitted tag
      /// reads back as "" rather than null. If the initialiser changed but the attribute did not,
      /// an empty tag would no longer be written and would decode as the new initial value.
      /// </summary>
      private string _MallItemTag = string.Empty;
      private int _OriginalPrice;
      private int _CurrentPrice;
      private int _SortID;
      private int _ItemType;
      private int _ItemId;
      private int _ItemNum;
      private int _TodayPurchaseMax;
      private int _TodayPurchaseNum;
      private int _TotalPurchaseMax;
      private int _TotalPurchaseNum;
      private int _PurchasePlayerLevelLimit;
      private int _PurchaseVIPLevelLimit;
      private long _ItemOnlineEndTime;
      [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"MallItemId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
      public int MallItemId {
        get { return _MallItemId; }
        set { _MallItemId = value; }
      }
      [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"MallItemName", DataFormat = global::ProtoBuf.DataFormat.Default)]
      public string MallItemName {
        get { return _MallItemName; }
        set { _MallItemName = value; }
      }
      [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"MallItemTag", DataFormat = global::ProtoBuf.DataFormat.Default)]
      [global::System.ComponentModel.DefaultValue("")]
      public string MallItemTag {
        get { return _MallItemTag; }
        set { _MallItemTag = value; }
      }
      /// <summary>
      /// TwosComplement on an int is a plain varint. A price of 300 therefore takes two bytes (0xAC
      /// 0x02), while any negative value takes ten.
      /// </summary>
      [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"OriginalPrice", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
      [global::System.ComponentModel.DefaultValue(default(int))]
      public int OriginalPrice {
        get { return _OriginalPrice; }
        set { _OriginalPrice = value; }
      }
      [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"CurrentPrice", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
      [global::System.ComponentModel.DefaultValue(default(int))]
      public int CurrentPrice {
        get { return _CurrentPrice; }
        set { _CurrentPrice = value; }
      }
      [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"SortID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
      [global::System.ComponentModel.DefaultValue(default(int))]
      public int SortID {
        get { return _SortID; }
        set { _SortID = value; }
      }
      [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"ItemType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
      [global::System.ComponentModel.DefaultValue(default(int))]
      public int ItemType {
        get { return _ItemType; }
        set { _ItemType = value; }
      }
      [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"ItemId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
      [global::System.ComponentModel.DefaultValue(default(int))]
      public int ItemId {
        get { return _ItemId; }
        set { _ItemId = value; }
      }
      [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"ItemNum", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
      [global::System.ComponentModel.DefaultValue(default(int))]
      public int ItemNum {
        get { return _ItemNum; }
        set { _ItemNum = value; }
      }
      /// <summary>
      /// The limit and count fields come in pairs: TodayPurchaseMax with TodayPurchaseNum, and
      /// TotalPurchaseMax with TotalPurchaseNum. A 0 in any of them is omitted, so a reader cannot
      /// tell an explicit 0 from a missing field.
      /// </summary>
      [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"TodayPurchaseMax", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
      [global::System.ComponentModel.DefaultValue(default(int))]
      public int TodayPurchaseMax {
        get { return _TodayPurchaseMax; }
        set { _TodayPurchaseMax = value; }
      }
      [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"TodayPurchaseNum", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
      [global::System.ComponentModel.DefaultValue(default(int))]
      public int TodayPurchaseNum {
        get { return _TodayPurchaseNum; }
        set { _TodayPurchaseNum = value; }
      }
      [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"TotalPurchaseMax", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
      [global::System.ComponentModel.DefaultValue(default(int))]
      public int TotalPurchaseMax {
        get { return _TotalPurchaseMax; }
        set { _TotalPurchaseMax = value; }
      }
      [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name=@"TotalPurchaseNum", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
      [global::System.ComponentModel.DefaultValue(default(int))]
      public int TotalPurchaseNum {
        get { return _TotalPurchaseNum; }
        set { _TotalPurchaseNum = value; }
      }
      [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name=@"PurchasePlayerLevelLimit", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
      [global::System.ComponentModel.DefaultValue(default(int))]
      public int PurchasePlayerLevelLimit {
        get { return _PurchasePlayerLevelLimit; }
        set { _PurchasePlayerLevelLimit = value; }
      }
      [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name=@"PurchaseVIPLevelLimit", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
      [global::System.ComponentModel.DefaultValue(default(int))]
      public int PurchaseVIPLevelLimit {
        get { return _PurchaseVIPLevelLimit; }
        set { _PurchaseVIPLevelLimit = value; }
      }
      /// <summary>
      /// Tag 16 is the first field whose key no longer fits in one byte: (16 &lt;&lt; 3) | 0 = 128,
      /// which encodes as 0x80 0x01, while tags 1 to 15 need a single key byte. The value itself is
      /// a 64-bit varint and is dropped when it is 0.
      /// </summary>
      [global::ProtoBuf.ProtoMember(16, IsRequired = false, Name=@"ItemOnlineEndTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
      [global::System.ComponentModel.DefaultValue(default(long))]
      public long ItemOnlineEndTime {
        get { return _ItemOnlineEndTime; }
        set { _ItemOnlineEndTime = value; }
      }
      /// <summary>
      /// Each list entry keeps its own unknown-field holder, separate from the one belonging to the
      /// enclosing MallItemListAck.
      /// </summary>
      private global::ProtoBuf.IExtension extensionObject;
      global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)         { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
  
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)       { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
  /// <summary>
  /// Purchase request that names a mall item and a count. Both tags are required, so even a count
  /// of 0 is sent explicitly rather than left for the reader to default.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MallItemPurchaseReq")]
  public class MallItemPurchaseReq : global::ProtoBuf.IExtensible {
    private int _MallItemId;
    private int _PurchaseCount;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"MallItemId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int MallItemId {
      get { return _MallItemId; }
      set { _MallItemId = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"PurchaseCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int PurchaseCount {
      get { return _PurchaseCount; }
      set { _PurchaseCount = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)       { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
  /// <summary>
  /// Purchase reply. Only Result is required; the echoed MallItemType and MallItemId and the
  /// updated TodayPurchaseNum and TotalPurchaseNum are omitted when 0, so a reader must treat a
  /// missing one as 0.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MallItemPurchaseAck")]
  public class MallItemPurchaseAck : global::ProtoBuf.IExtensible {
    private int _Result;
    private int _MallItemType;
    private int _MallItemId;
    private int _TodayPurchaseNum;
    private int _TotalPurchaseNum;
    /// <summary>
    /// Required, so it is on the wire even when 0. The contract itself gives no meaning to
    /// particular values.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"MallItemType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int MallItemType {
      get { return _MallItemType; }
      set { _MallItemType = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"MallItemId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int MallItemId {
      get { return _MallItemId; }
      set { _MallItemId = value; }
    }
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"TodayPurchaseNum", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int TodayPurchaseNum {
      get { return _TodayPurchaseNum; }
      set { _TodayPurchaseNum = value; }
    }
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"TotalPurchaseNum", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int TotalPurchaseNum {
      get { return _TotalPurchaseNum; }
      set { _TotalPurchaseNum = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)       { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
  /// <summary>
  /// Has no fields. Serialized on its own it is an empty body of zero bytes, and only unknown
  /// fields kept in its extension object could add content.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MallInfoReq")]
  public class MallInfoReq : global::ProtoBuf.IExtensible {
  
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)       { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
  /// <summary>
  /// Status reply with three parallel gacha tiers. Each tier has a required remaining count (tags
  /// 1, 3 and 5) and an optional next-add time (tags 2, 4 and 6) that is dropped when 0; recharge
  /// data follows.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MallInfoAck")]
  public class MallInfoAck : global::ProtoBuf.IExtensible {
    private int _GachaCountLeft;
    private long _GachaCountAddNextTime;
    private int _RareGachaCountLeft;
    private long _RareGachaCountAddNextTime;
    private int _SuperRareGachaCountLeft;
    private long _SuperRareGachaCountAddNextTime;
    private int _SuperRareGachaOutBurstCount;
    /// <summary>
    /// RechargeNum is a separate scalar from RechargeList, and nothing here ties it to the list's
    /// Count, so the two values are set and read independently.
    /// </summary>
    private int _RechargeNum;
    /// <summary>
    /// Holds ProRechargeInfo entries. Like ItemList, it always exists, writes nothing when empty,
    /// and appends when data is read into a reused object.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ProRechargeInfo> _RechargeList = new global::System.Collections.Generic.List<ProRechargeInfo>();
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"GachaCountLeft", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int GachaCountLeft {
      get { return _GachaCountLeft; }
      set { _GachaCountLeft = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"GachaCountAddNextTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long GachaCountAddNextTime {
      get { return _GachaCountAddNextTime; }
      set { _GachaCountAddNextTime = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"RareGachaCountLeft", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int RareGachaCountLeft {
      get { return _RareGachaCountLeft; }
      set { _RareGachaCountLeft = value; }
    }
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"RareGachaCountAddNextTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long RareGachaCountAddNextTime {
      get { return _RareGachaCountAddNextTime; }
      set { _RareGachaCountAddNextTime = value; }
    }
    [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name=@"SuperRareGachaCountLeft", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int SuperRareGachaCountLeft {
      get { return _SuperRareGachaCountLeft; }
      set { _SuperRareGachaCountLeft = value; }
    }
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"SuperRareGachaCountAddNextTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long SuperRareGachaCountAddNextTime {
      get { return _SuperRareGachaCountAddNextTime; }
      set { _SuperRareGachaCountAddNextTime = value; }
    }
    /// <summary>
    /// Only the super-rare tier has this extra counter. Tag 7 follows the three count and time
    /// pairs, and the field is omitted when 0.
    /// </summary>
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"SuperRareGachaOutBurstCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int SuperRareGachaOutBurstCount {
      get { return _SuperRareGachaOutBurstCount; }
      set { _SuperRareGachaOutBurstCount = value; }
    }
    [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"RechargeNum", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int RechargeNum {
      get { return _RechargeNum; }
      set { _RechargeNum = value; }
    }
    [global::ProtoBuf.ProtoMember(9, Name=@"RechargeList", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProRechargeInfo> RechargeList {
      get { return _RechargeList; }
    }
  
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)       { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
  /// <summary>
  /// Gacha draw request with a required GachaType at tag 1 and an optional flag at tag 2.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MallGachaReq")]
  public class MallGachaReq : global::ProtoBuf.IExtensible {
    private int _GachaType;
    private bool _IsContinuousGacha;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"GachaType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int GachaType {
      get { return _GachaType; }
      set { _GachaType = value; }
    }
    /// <summary>
    /// A bool with DataFormat.Default is a varint 0 or 1. False equals the DefaultValue and is
    /// omitted, so with the flag off the body holds only the type (for example 0x08 0x02 for
    /// GachaType 2), and true adds 0x10 0x01.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"IsContinuousGacha", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool IsContinuousGacha {
      get { return _IsContinuousGacha; }
      set { _IsContinuousGacha = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)       { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
}

#pragma warning restore 1591
