/*
 * Defines protobuf-net message contracts for shops: a shop listing with per-item exchange counters
 * and refresh state, an exchange request with its reply, and a refresh request. Properties map to
 * numbered protobuf fields, and the tag numbers alone fix the wire format. Required fields are
 * always written, while fields that carry a DefaultValue are dropped when they hold 0 or false,
 * and readers then see the initial value. ShopItemId and the item index recur across the listed
 * ShopItem, ShopExchangeReq and ShopExchangeAck, and the reply's TodayExchangeNum,
 * TotalExchangeNum and IsSellout match what each listed item carries. Every class keeps unknown
 * fields in an extension object.
 */
#pragma warning disable 1591

namespace Quaterex.ProjectM.Protocol {
  /// <summary>
  /// Listing reply. ShopType and NeedCurrency are required and the item list is repeated. The
  /// refresh fields at tags 4 to 6 are declared after the nested ShopItem class, but source order
  /// has no effect because protobuf-net writes fields in tag order.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ShopListAck")]
  public class ShopListAck : global::ProtoBuf.IExtensible {
    private int _ShopType;
    /// <summary>
    /// Embedded message, written length-prefixed under key 0x12 (tag 2, wire type 2). Because it is
    /// marked required, callers set it before serializing.
    /// </summary>
    private ProCurrencyInfo _NeedCurrency;
    /// <summary>
    /// Get-only and created with the object, so Item is never null. Deserializing appends each
    /// ShopItem to this list, and an empty list writes nothing.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ShopItem> _Item = new global::System.Collections.Generic.List<ShopItem>();
    private int _FreeRefreshNum;
    private int _GoldRefreshNum;
    private long _NextFreeRefreshTime;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"ShopType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int ShopType {
      get { return _ShopType; }
      set { _ShopType = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"NeedCurrency", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public ProCurrencyInfo NeedCurrency {
      get { return _NeedCurrency; }
      set { _NeedCurrency = value; }
    }
    [global::ProtoBuf.ProtoMember(3, Name=@"Item", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ShopItem> Item {
      get { return _Item; }
    }
  
    /// <summary>
    /// Per-item state in the listing. Only ShopItemId is required; the two counters, the sold-out
    /// flag and Index are omitted when they are 0 or false.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ShopItem")]
    public class ShopItem : global::ProtoBuf.IExtensible {
      private int _ShopItemId;
      private int _TodayExchangeNum;
      private int _TotalExchangeNum;
      private bool _IsSellout;
      private int _Index;
      [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"ShopItemId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
      public int ShopItemId {
        get { return _ShopItemId; }
        set { _ShopItemId = value; }
      }
      [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"TodayExchangeNum", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
      [global::System.ComponentModel.DefaultValue(default(int))]
      public int TodayExchangeNum {
        get { return _TodayExchangeNum; }
        set { _TodayExchangeNum = value; }
      }
      [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"TotalExchangeNum", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
      [global::System.ComponentModel.DefaultValue(default(int))]
      public int TotalExchangeNum {
        get { return _TotalExchangeNum; }
        set { _TotalExchangeNum = value; }
      }
      /// <summary>
      /// A bool with DataFormat.Default is a 0 or 1 varint. False is left off, so an item that is
      /// not sold out costs no bytes for this field.
      /// </summary>
      [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"IsSellout", DataFormat = global::ProtoBuf.DataFormat.Default)]
      [global::System.ComponentModel.DefaultValue(default(bool))]
      public bool IsSellout {
        get { return _IsSellout; }
        set { _IsSellout = value; }
      }
      /// <summary>
      /// An Index of 0 equals the declared default and is not written, so on the wire it cannot be
      /// told apart from an item sent with no index.
      /// </summary>
      [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"Index", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
      [global::System.ComponentModel.DefaultValue(default(int))]
      public int Index {
        get { return _Index; }
        set { _Index = value; }
      }
      /// <summary>
      /// Each ShopItem keeps its own unknown-field holder, separate from the one at the end of
      /// ShopListAck.
      /// </summary>
      private global::ProtoBuf.IExtension extensionObject;
      global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)       { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
  
    /// <summary>
    /// FreeRefreshNum and GoldRefreshNum are independent counters at tags 4 and 5, and each is
    /// omitted when 0.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"FreeRefreshNum", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int FreeRefreshNum {
      get { return _FreeRefreshNum; }
      set { _FreeRefreshNum = value; }
    }
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"GoldRefreshNum", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int GoldRefreshNum {
      get { return _GoldRefreshNum; }
      set { _GoldRefreshNum = value; }
    }
    /// <summary>
    /// 64-bit varint at tag 6. Zero is omitted, so a reader gets 0 both when the time was never set
    /// and when it was sent as 0.
    /// </summary>
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"NextFreeRefreshTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long NextFreeRefreshTime {
      get { return _NextFreeRefreshTime; }
      set { _NextFreeRefreshTime = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)       { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
  /// <summary>
  /// Exchange request. Shop type, item id and count are all required, so each is written even when
  /// it is 0; ShopItemIndex is optional and dropped when 0.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ShopExchangeReq")]
  public class ShopExchangeReq : global::ProtoBuf.IExtensible {
    private int _ShopType;
    private int _ShopItemId;
    private int _ExchangeCount;
    private int _ShopItemIndex;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"ShopType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int ShopType {
      get { return _ShopType; }
      set { _ShopType = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"ShopItemId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int ShopItemId {
      get { return _ShopItemId; }
      set { _ShopItemId = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"ExchangeCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int ExchangeCount {
      get { return _ExchangeCount; }
      set { _ExchangeCount = value; }
    }
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"ShopItemIndex", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int ShopItemIndex {
      get { return _ShopItemIndex; }
      set { _ShopItemIndex = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)       { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
  /// <summary>
  /// Exchange reply. Result and ShopType are required; the remaining fields echo the item and its
  /// updated counters and are omitted when they are 0 or false. GetItemNum is a field that the
  /// listed ShopItem does not carry.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ShopExchangeAck")]
  public class ShopExchangeAck : global::ProtoBuf.IExtensible {
    private int _Result;
    private int _ShopType;
    private int _ShopItemId;
    private int _TodayExchangeNum;
    private int _TotalExchangeNum;
    private int _GetItemNum;
    private bool _IsSellout;
    private int _ShopItemIndex;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"ShopType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int ShopType {
      get { return _ShopType; }
      set { _ShopType = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"ShopItemId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int ShopItemId {
      get { return _ShopItemId; }
      set { _ShopItemId = value; }
    }
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"TodayExchangeNum", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int TodayExchangeNum {
      get { return _TodayExchangeNum; }
      set { _TodayExchangeNum = value; }
    }
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"TotalExchangeNum", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int TotalExchangeNum {
      get { return _TotalExchangeNum; }
      set { _TotalExchangeNum = value; }
    }
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"GetItemNum", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int GetItemNum {
      get { return _GetItemNum; }
      set { _GetItemNum = value; }
    }
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"IsSellout", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool IsSellout {
      get { return _IsSellout; }
      set { _IsSellout = value; }
    }
    /// <summary>
    /// Tag 8 here carries the same index that ShopExchangeReq sends at tag 4. The numbers differ
    /// per message, so matching is done by property, not by tag.
    /// </summary>
    [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"ShopItemIndex", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int ShopItemIndex {
      get { return _ShopItemIndex; }
      set { _ShopItemIndex = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)       { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
  /// <summary>
  /// Both flags are required, so unlike the optional bools elsewhere a false value is still sent.
  /// With both flags false the body is 0x08 0x00 0x10 0x00, four bytes.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ShopMysteryRefreshReq")]
  public class ShopMysteryRefreshReq : global::ProtoBuf.IExtensible {
    private bool _IsItemRefresh;
    private bool _IsGoldRefresh;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"IsItemRefresh", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public bool IsItemRefresh {
      get { return _IsItemRefresh; }
      set { _IsItemRefresh = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"IsGoldRefresh", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public bool IsGoldRefresh {
      get { return _IsGoldRefresh; }
      set { _IsGoldRefresh = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)       { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
}

#pragma warning restore 1591
