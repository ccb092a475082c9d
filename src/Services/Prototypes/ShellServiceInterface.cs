/*
 * Defines the protobuf-net message contracts for a request/response exchange with a shell service.
 * A ShellServiceRequest names the operation through RpcId and may carry a ShellServiceRequestArgs,
 * which holds one optional argument message per operation. A ShellServiceResponse always declares
 * an Error with a code and text, and may carry a ShellServiceResponseMessage with a stream name
 * and a list of service names. Every class implements IExtensible, so fields that these contracts
 * do not know survive a decode and a re-encode.
 */
#pragma warning disable CS1591, CS0612, CS3021, IDE1006
namespace Evveto.SharedComponents.Applications.ServiceController.Services.Prototypes
{

    /// <summary>
    /// Holds argument messages as fields 1 to 3. A member left null is not written, and a field
    /// missing on read leaves the property null, so callers must check the member that matches the
    /// request's RpcId.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ShellServiceRequestArgs")]
    public class ShellServiceRequestArgs : global::ProtoBuf.IExtensible
    {
        private Evveto.SharedComponents.Applications.ServiceController.Services.Prototypes.BeginSessionArgs _BeginSession;
        private Evveto.SharedComponents.Applications.ServiceController.Services.Prototypes.ConnectToServiceArgs _ConnectToService;
        private Evveto.SharedComponents.Applications.ServiceController.Services.Prototypes.EndSessionArgs _EndSession;
		
        /// <summary>
        /// Peers match fields by the number given here, not by the name, so changing a number
        /// breaks compatibility with encoded data and existing peers.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"BeginSession", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public Evveto.SharedComponents.Applications.ServiceController.Services.Prototypes.BeginSessionArgs BeginSession
        {
            get { return _BeginSession; }
            set { _BeginSession = value; }
        }
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ConnectToService", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public Evveto.SharedComponents.Applications.ServiceController.Services.Prototypes.ConnectToServiceArgs ConnectToService
        {
            get { return _ConnectToService; }
            set { _ConnectToService = value; }
        }
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"EndSession", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public Evveto.SharedComponents.Applications.ServiceController.Services.Prototypes.EndSessionArgs EndSession
        {
            get { return _EndSession; }
            set { _EndSession = value; }
        }
        /// <summary>
        /// Stores unknown fields met while decoding. Extensible.GetExtensionObject creates it only
        /// when createIfMissing is true, so it stays null for messages without extra fields.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// The envelope for one call: RpcId picks the operation and Args supplies its input.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ShellServiceRequest")]
    public class ShellServiceRequest : global::ProtoBuf.IExtensible
    {
        private Evveto.SharedComponents.Applications.ServiceController.Services.Prototypes.ShellServiceRequest.RpcIds _RpcId;
        private Evveto.SharedComponents.Applications.ServiceController.Services.Prototypes.ShellServiceRequestArgs _Args;
		
        /// <summary>
        /// Marked required, so protobuf-net writes it even when it is None (0). TwosComplement
        /// encodes the enum as a varint of its integer value, for example 3 for ConnectToService.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"RpcId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public Evveto.SharedComponents.Applications.ServiceController.Services.Prototypes.ShellServiceRequest.RpcIds RpcId
        {
            get { return _RpcId; }
            set { _RpcId = value; }
        }
        /// <summary>
        /// The same optional-field rule applies as for the members of ShellServiceRequestArgs: null
        /// is omitted on write and stays null when absent on read.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Args", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public Evveto.SharedComponents.Applications.ServiceController.Services.Prototypes.ShellServiceRequestArgs Args
        {
            get { return _Args; }
            set { _Args = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        /// <summary>
        /// The ProtoEnum Value settings are the numbers on the wire, so they must stay as they are
        /// for existing peers. None is 0, the value RpcId holds on a new instance.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name=@"RpcIds")]
        public enum RpcIds
        {
            
            [global::ProtoBuf.ProtoEnum(Name=@"None", Value=0)]
            None = 0,
            
            [global::ProtoBuf.ProtoEnum(Name=@"BeginSession", Value=1)]
            BeginSession = 1,
            
            /// <summary>
            /// ShellServiceRequestArgs has no member for this operation, so a QueryServices request
            /// can only carry an empty Args or none.
            /// </summary>
            [global::ProtoBuf.ProtoEnum(Name=@"QueryServices", Value=2)]
            QueryServices = 2,
            
            [global::ProtoBuf.ProtoEnum(Name=@"ConnectToService", Value=3)]
            ConnectToService = 3,
            
            [global::ProtoBuf.ProtoEnum(Name=@"EndSession", Value=4)]
            EndSession = 4
        }

    }

    /// <summary>
    /// Reports the outcome of a call as a numeric code and an optional text.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ShellServiceError")]
    public class ShellServiceError : global::ProtoBuf.IExtensible
    {
        private Evveto.SharedComponents.Applications.ServiceController.Services.Prototypes.ShellServiceError.ErrorCode _Code;
        /// <summary>
        /// Starts as "" to match DefaultValue(""), so protobuf-net does not write an unset message,
        /// and a message absent on read stays "".
        /// </summary>
        private string _Message = "";
        /// <summary>
        /// Required like RpcId, so the code is written even when it is None (0).
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Code", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public Evveto.SharedComponents.Applications.ServiceController.Services.Prototypes.ShellServiceError.ErrorCode Code
        {
            get { return _Code; }
            set { _Code = value; }
        }
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Message", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string Message
        {
            get { return _Message; }
            set { _Message = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        /// <summary>
        /// These wire values follow the same rule as RpcIds. None is 0, the value Code holds on a
        /// new instance.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name=@"ErrorCode")]
        public enum ErrorCode
        {
            
            [global::ProtoBuf.ProtoEnum(Name=@"None", Value=0)]
            None = 0,
            
            [global::ProtoBuf.ProtoEnum(Name=@"UnknownRequest", Value=1)]
            UnknownRequest = 1,
            
            [global::ProtoBuf.ProtoEnum(Name=@"UnknownException", Value=2)]
            UnknownException = 2,
            
            [global::ProtoBuf.ProtoEnum(Name=@"UnknownService", Value=3)]
            UnknownService = 3,
            
            [global::ProtoBuf.ProtoEnum(Name=@"NotLicensed", Value=4)]
            NotLicensed = 4
        }

    }

    /// <summary>
    /// The payload of a response: a stream name and any number of service names.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ShellServiceResponseMessage")]
    public class ShellServiceResponseMessage : global::ProtoBuf.IExtensible
    {
        private string _StreamName = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"StreamName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string StreamName
        {
            get { return _StreamName; }
            set { _StreamName = value; }
        }
        /// <summary>
        /// The list is readonly and has no setter, so protobuf-net adds decoded entries to this
        /// existing list. Each name is one repeated entry on the wire, and an empty list writes
        /// nothing. Callers fill it with Add instead of replacing it.
        /// </summary>
        private readonly global::System.Collections.Generic.List<string> _ServiceNames = new global::System.Collections.Generic.List<string>();
        [global::ProtoBuf.ProtoMember(2, Name=@"ServiceNames", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<string> ServiceNames
        {
            get { return _ServiceNames; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Combines an error part and an optional payload into one reply.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ShellServiceResponse")]
    public class ShellServiceResponse : global::ProtoBuf.IExtensible
    {
        private Evveto.SharedComponents.Applications.ServiceController.Services.Prototypes.ShellServiceError _Error;
        private Evveto.SharedComponents.Applications.ServiceController.Services.Prototypes.ShellServiceResponseMessage _Message;
		
        /// <summary>
        /// Marked required, while Message is optional, so a reader should expect an Error in every
        /// well-formed response.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Error", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public Evveto.SharedComponents.Applications.ServiceController.Services.Prototypes.ShellServiceError Error
        {
            get { return _Error; }
            set { _Error = value; }
        }
        /// <summary>
        /// Null is omitted on write and stays null when absent on read.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Message", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public Evveto.SharedComponents.Applications.ServiceController.Services.Prototypes.ShellServiceResponseMessage Message
        {
            get { return _Message; }
            set { _Message = value; }
        }
        /// <summary>
        /// This uses the same lazy extension store as the other contracts in this namespace.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

}

#pragma warning restore CS1591, CS0612, CS3021, IDE1006
