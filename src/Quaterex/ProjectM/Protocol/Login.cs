/*
 * Declares the protobuf-net messages used around login. The types cover a request and reply keyed
 * by an auth token, a request and reply keyed by a session token, a notification pairing config
 * file names with MD5 strings, an empty inconsistency notification, an announcement list with a
 * nested entry type, and a single player announcement. The file ends with five result enums that
 * each name only 0, and AnnouncementType, which names 1 and 2. String fields start as "", and
 * fields left at their defaults are not written.
 */
#pragma warning disable 1591

namespace Quaterex.ProjectM.Protocol {
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"LoginByAuthTokenReq")]
  public class LoginByAuthTokenReq : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Initialising to "" keeps a fresh request from holding null in these fields. A field still
    /// equal to its DefaultValue of "" is skipped on write and reads back as "".
    /// </summary>
    private string _AuthToken = "";
    private string _ClientVersion = "";
    private string _DeviceId = "";
    /// <summary>
    /// Strings are written length-delimited. AuthToken's key byte is 0x0A, which is (1&lt;&lt;3)|2,
    /// followed by the byte length and then the UTF-8 bytes.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"AuthToken", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string AuthToken {
      get { return _AuthToken; }
      set { _AuthToken = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ClientVersion", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string ClientVersion {
      get { return _ClientVersion; }
      set { _ClientVersion = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"DeviceId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string DeviceId {
      get { return _DeviceId; }
      set { _DeviceId = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"LoginByAuthTokenAck")]
  public class LoginByAuthTokenAck : global::ProtoBuf.IExtensible {
    private int _Result;
    /// <summary>
    /// NeedRedirect false is omitted. True is written as 0x10 0x01.
    /// </summary>
    private bool _NeedRedirect;
    private string _SessionToken = "";
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"NeedRedirect", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool NeedRedirect {
      get { return _NeedRedirect; }
      set { _NeedRedirect = value; }
    }
    /// <summary>
    /// The reply carries SessionToken at tag 3. LoginBySessionTokenReq carries a string of the same
    /// name at its tag 1.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"SessionToken", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string SessionToken {
      get { return _SessionToken; }
      set { _SessionToken = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"LoginBySessionTokenReq")]
  public class LoginBySessionTokenReq : global::ProtoBuf.IExtensible {
    private string _SessionToken = "";
    private string _ClientVersion = "";
    /// <summary>
    /// This request has no DeviceId. Its token is tag 1 and ClientVersion is tag 2, the same tags
    /// as in LoginByAuthTokenReq.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"SessionToken", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string SessionToken {
      get { return _SessionToken; }
      set { _SessionToken = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ClientVersion", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string ClientVersion {
      get { return _ClientVersion; }
      set { _ClientVersion = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"LoginBySessionTokenAck")]
  public class LoginBySessionTokenAck : global::ProtoBuf.IExtensible {
    private int _Result;
    /// <summary>
    /// Result is always written, and its value 0 matches RetCode.OK.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Result {
      get { return _Result; }
      set { _Result = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ConfigDataMD5Ntf")]
  public class ConfigDataMD5Ntf : global::ProtoBuf.IExtensible {
    /// <summary>
    /// FileList and MD5List are separate repeated fields. Nothing in this type keeps them the same
    /// length, so any pairing by index rests on the code that fills and reads them.
    /// </summary>
    private readonly global::System.Collections.Generic.List<string> _FileList = new global::System.Collections.Generic.List<string>();
    private readonly global::System.Collections.Generic.List<string> _MD5List = new global::System.Collections.Generic.List<string>();
    [global::ProtoBuf.ProtoMember(1, Name=@"FileList", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<string> FileList {
      get { return _FileList; }
    }
    [global::ProtoBuf.ProtoMember(2, Name=@"MD5List", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<string> MD5List {
      get { return _MD5List; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ServerDataInconsistentNtf")]
  public class ServerDataInconsistentNtf : global::ProtoBuf.IExtensible {
    /// <summary>
    /// The message has no fields and encodes to an empty body.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"LoginAnnouncementAck")]
  public class LoginAnnouncementAck : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Announcement entries are appended in wire order, and the list is never null.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ProLoginAnnouncementInfo> _InfoList = new global::System.Collections.Generic.List<ProLoginAnnouncementInfo>();
    [global::ProtoBuf.ProtoMember(1, Name=@"InfoList", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProLoginAnnouncementInfo> InfoList {
      get { return _InfoList; }
    }
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ProLoginAnnouncementInfo")]
    public class ProLoginAnnouncementInfo : global::ProtoBuf.IExtensible {
      private int _ID;
      private string _Title = "";
      private string _Content = "";
      private string _Tag = "";
      /// <summary>
      /// An ID of 0 is omitted, so an entry with ID 0 reads back the same as one with no ID.
      /// </summary>
      [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
      [global::System.ComponentModel.DefaultValue(default(int))]
      public int ID {
        get { return _ID; }
        set { _ID = value; }
      }
      [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Title", DataFormat = global::ProtoBuf.DataFormat.Default)]
      [global::System.ComponentModel.DefaultValue("")]
      public string Title {
        get { return _Title; }
        set { _Title = value; }
      }
      [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"Content", DataFormat = global::ProtoBuf.DataFormat.Default)]
      [global::System.ComponentModel.DefaultValue("")]
      public string Content {
        get { return _Content; }
        set { _Content = value; }
      }
      [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"Tag", DataFormat = global::ProtoBuf.DataFormat.Default)]
      [global::System.ComponentModel.DefaultValue("")]
      public string Tag {
        get { return _Tag; }
        set { _Tag = value; }
      }
      private global::ProtoBuf.IExtension extensionObject;
      global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PlayerAnnouncementNtf")]
  public class PlayerAnnouncementNtf : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Type is a plain int. Its default of 0, which is omitted on write, matches no
    /// AnnouncementType member, and casting 0 to that enum gives an unnamed value.
    /// </summary>
    private int _Type;
    private int _Id;
    private string _Content = "";
    /// <summary>
    /// ExtraParam keeps its strings in order, each under tag 4 with its own key. Empty strings in
    /// the list are still written, as zero-length entries.
    /// </summary>
    private readonly global::System.Collections.Generic.List<string> _ExtraParam = new global::System.Collections.Generic.List<string>();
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
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"Content", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string Content {
      get { return _Content; }
      set { _Content = value; }
    }
    [global::ProtoBuf.ProtoMember(4, Name=@"ExtraParam", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<string> ExtraParam {
      get { return _ExtraParam; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Result of LoginByAuthTokenAck and LoginBySessionTokenAck.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"RetCode")]
  public enum RetCode
  {
    /// <summary>
    /// In each of these enums, ProtoEnum's Name is the schema name and Value is the number on the
    /// wire. Because the Result fields are ints, callers compare them against the cast value, for
    /// example (int)RetCode.OK, which is 0.
    /// </summary>
    [global::ProtoBuf.ProtoEnum(Name=@"OK", Value=0)]
    OK = 0,
  }

  /// <summary>
  /// Result of an ack, under the names the tasks use for success.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"AckErrorCode")]
  public enum AckErrorCode
  {
    [global::ProtoBuf.ProtoEnum(Name=@"OK", Value=0)]
    OK = 0,
  }

  /// <summary>
  /// The only member is Success = 0, so any other int cast to HandleResult has no name.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"HandleResult")]
  public enum HandleResult
  {
    [global::ProtoBuf.ProtoEnum(Name=@"Success", Value=0)]
    Success = 0,
  }

  /// <summary>
  /// Result of PlayerSignInRewardAck.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"ProErrorCode")]
  public enum ProErrorCode
  {
    /// <summary>
    /// Code_OK shares value 0 with the other success enums here, so converting a 0 between these
    /// enums keeps the meaning "success".
    /// </summary>
    [global::ProtoBuf.ProtoEnum(Name=@"Code_OK", Value=0)]
    Code_OK = 0,
  }

  /// <summary>
  /// Result of InstanceChestRewardAck.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"ResultCode")]
  public enum ResultCode
  {
    [global::ProtoBuf.ProtoEnum(Name=@"RES_SUCCESS", Value=0)]
    RES_SUCCESS = 0,
  }

  /// <summary>
  /// PlayerAnnouncementNtf.Type.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"AnnouncementType")]
  public enum AnnouncementType
  {
    /// <summary>
    /// The member name is spelled GMAnnocement both in C# and in the ProtoEnum Name, so renaming
    /// either one changes the schema name. Its wire value is 1.
    /// </summary>
    [global::ProtoBuf.ProtoEnum(Name=@"GMAnnocement", Value=1)]
    GMAnnocement = 1,
    /// <summary>
    /// GameEvent is 2. Values 1 and 2 are the only ones named, so a Type of 0 or 3 has no member.
    /// </summary>
    [global::ProtoBuf.ProtoEnum(Name=@"GameEvent", Value=2)]
    GameEvent = 2,
  }

}

#pragma warning restore 1591
