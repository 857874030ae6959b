#pragma warning disable 1591

namespace Quaterex.ProjectM.Protocol {
  /// <summary>
  /// One mail's summary, as listed in MailBriefListAck.MailList. Every member is optional with a
  /// DefaultValue, so protobuf-net leaves out any field equal to its default. For example, a mail
  /// with IsRead false and IsAttach false writes neither flag, and the reader gets false from the
  /// field initializers.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ProMailBriefInfo")]
  public class ProMailBriefInfo : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Initializers must match the DefaultValue attributes below. Otherwise a value equal to the
    /// attribute but not to the initializer would be skipped on write and read back as something
    /// else.
    /// </summary>
    private ulong _InstanceId;
    private int _ConfigId;
    private string _Title = "";
    private long _SendTime;
    private bool _IsRead;
    private bool _IsAttach;
    /// <summary>
    /// Tag 1 is this field's identity on the wire. Renaming the property is harmless, but
    /// renumbering breaks peers using the old schema. TwosComplement on ulong is a plain varint, so
    /// InstanceId 300 is written as key byte 0x08 followed by 0xAC 0x02.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"InstanceId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(ulong))]
    public ulong InstanceId {
      get { return _InstanceId; }
      set { _InstanceId = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ConfigId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int ConfigId {
      get { return _ConfigId; }
      set { _ConfigId = value; }
    }
    /// <summary>
    /// Written as a length-prefixed UTF-8 string. The setter accepts null, which protobuf-net then
    /// does not write, so a reader ends up with the "" initializer rather than null.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"Title", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string Title {
      get { return _Title; }
      set { _Title = value; }
    }
    /// <summary>
    /// Signed 64-bit varint, and this type does not fix the unit. A negative value takes ten bytes
    /// because TwosComplement does not zigzag-encode.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"SendTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long SendTime {
      get { return _SendTime; }
      set { _SendTime = value; }
    }
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"IsRead", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool IsRead {
      get { return _IsRead; }
      set { _IsRead = value; }
    }
    /// <summary>
    /// A bool is a varint of 0 or 1 on the wire, and false is never written because it equals the
    /// default.
    /// </summary>
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"IsAttach", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool IsAttach {
      get { return _IsAttach; }
      set { _IsAttach = value; }
    }
    /// <summary>
    /// Holds fields whose tags this class does not declare. GetExtensionObject creates the holder
    /// only when createIfMissing is true, so a message without unknown data allocates nothing
    /// extra. Kept bytes are written back on the next serialization.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Shares tags 1 to 3 with ProMailBriefInfo, but tag 4 is a string here and a long there, and
  /// tags 5 and 6 also differ. Bytes of one type must therefore not be deserialized as the other.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ProMailDetailInfo")]
  public class ProMailDetailInfo : global::ProtoBuf.IExtensible {
    private ulong _InstanceId;
    private int _ConfigId;
    private string _Title = "";
    private string _Content = "";
    private int _GotoFunction;
    private bool _IsRead;
    /// <summary>
    /// Created once, with no setter. protobuf-net adds decoded entries to this same list, so
    /// deserializing into an instance that already holds entries appends to them instead of
    /// replacing them.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ProDropItemInfo> _Attachment = new global::System.Collections.Generic.List<ProDropItemInfo>();
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"InstanceId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(ulong))]
    public ulong InstanceId {
      get { return _InstanceId; }
      set { _InstanceId = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ConfigId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int ConfigId {
      get { return _ConfigId; }
      set { _ConfigId = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"Title", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string Title {
      get { return _Title; }
      set { _Title = value; }
    }
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"Content", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string Content {
      get { return _Content; }
      set { _Content = value; }
    }
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"GotoFunction", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int GotoFunction {
      get { return _GotoFunction; }
      set { _GotoFunction = value; }
    }
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"IsRead", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool IsRead {
      get { return _IsRead; }
      set { _IsRead = value; }
    }
    /// <summary>
    /// A repeated field without IsPacked: each entry is written as its own tag 7 record, in list
    /// order. An empty list writes nothing, and a reader then gets an empty list, not null.
    /// </summary>
    [global::ProtoBuf.ProtoMember(7, Name=@"Attachment", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProDropItemInfo> Attachment {
      get { return _Attachment; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Declares no fields, so its body is zero bytes unless extension data is attached.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MailBriefListReq")]
  public class MailBriefListReq : global::ProtoBuf.IExtensible {
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MailBriefListAck")]
  public class MailBriefListAck : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Getter-only like the attachment list above. Decoded ProMailBriefInfo records are appended in
    /// wire order, and duplicates are kept as separate entries.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ProMailBriefInfo> _MailList = new global::System.Collections.Generic.List<ProMailBriefInfo>();
    [global::ProtoBuf.ProtoMember(1, Name=@"MailList", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProMailBriefInfo> MailList {
      get { return _MailList; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// InstanceId 0 equals the default, so it is not written. A receiver cannot tell a request for id
  /// 0 from one that carries no id.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MailDetailInfoReq")]
  public class MailDetailInfoReq : global::ProtoBuf.IExtensible {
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

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MailDetailInfoAck")]
  public class MailDetailInfoAck : global::ProtoBuf.IExtensible {
    private int _Result;
    private ProMailDetailInfo _MailInfo;
    /// <summary>
    /// IsRequired true makes protobuf-net write Result even when it is 0, so a zero code is sent
    /// explicitly. A code of -1 takes ten bytes as an unzigzagged varint.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    /// <summary>
    /// No initializer and no DefaultValue, so it starts null. A null is skipped on write, and a
    /// reader that finds no tag 2 leaves it null. Handlers must check for null before use, whatever
    /// Result holds.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"MailInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public ProMailDetailInfo MailInfo {
      get { return _MailInfo; }
      set { _MailInfo = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MailAttachmentReq")]
  public class MailAttachmentReq : global::ProtoBuf.IExtensible {
    private ulong _InstanceId;
    /// <summary>
    /// Same tag, type and zero-omission as MailDetailInfoReq.InstanceId, so one stored id can fill
    /// either request.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"InstanceId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(ulong))]
    public ulong InstanceId {
      get { return _InstanceId; }
      set { _InstanceId = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MailAttachmentAck")]
  public class MailAttachmentAck : global::ProtoBuf.IExtensible {
    private int _Result;
    private readonly global::System.Collections.Generic.List<ProDropItemInfo> _Attachment = new global::System.Collections.Generic.List<ProDropItemInfo>();
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    /// <summary>
    /// Appends decoded entries to the existing list, as ProMailDetailInfo.Attachment does. Here the
    /// entries sit under tag 2 instead of tag 7.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, Name=@"Attachment", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProDropItemInfo> Attachment {
      get { return _Attachment; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Declares no fields; the message type itself is its whole content.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"NewMailReceiveNtf")]
  public class NewMailReceiveNtf : global::ProtoBuf.IExtensible {
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

}

#pragma warning restore 1591
