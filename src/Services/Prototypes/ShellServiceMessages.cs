/*
 * Defines the protobuf-net contracts for the argument payloads of three shell-service requests.
 * BeginSession carries a license key, ConnectToService a service name, and EndSession a shutdown
 * flag. Each contract has a single required field numbered 1, which is what the wire format
 * identifies it by. Each also keeps an extension object, so that fields this side does not know
 * are held and can be written back.
 */
#region Using directives

using System;
using ProtoBuf;

#endregion

namespace Evveto.SharedComponents.Applications.ServiceController.Services.Prototypes
{
    /// <summary>
    /// Serialization and deserialization type for the arguments
    /// of a session begin request.
    /// </summary>
    [ProtoContract(Name = @"BeginSessionArgs")]
    [Serializable]
    public partial class BeginSessionArgs : global::ProtoBuf.IExtensible
    {
        private string _LicenseKey;

        /// <summary>
        /// Field number 1 is what appears on the wire. IsRequired makes protobuf-net write the
        /// value even when it is the default.
        /// </summary>
        [ProtoMember(1, IsRequired = true, Name = @"LicenseKey", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string LicenseKey
        {
            get { return _LicenseKey; }
            set { _LicenseKey = value; }
        }
        /// <summary>
        /// Created on demand by Extensible.GetExtensionObject when createIfMissing is true, and it
        /// holds fields unknown to this contract.
        /// </summary>
        private ProtoBuf.IExtension extensionObject;
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Serialization and deserialization type for the arguments
    /// of a service connection request.
    /// </summary>
    [ProtoContract(Name = @"ConnectToServiceArgs")]
    [Serializable]
    public partial class ConnectToServiceArgs : global::ProtoBuf.IExtensible
    {
        private string _ServiceName;

        /// <summary>
        /// ConnectToService uses this string both as the lookup key and as part of the
        /// shared-memory stream name.
        /// </summary>
        [ProtoMember(1, IsRequired = true, Name = @"ServiceName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string ServiceName
        {
            get { return _ServiceName; }
            set { _ServiceName = value; }
        }

        private ProtoBuf.IExtension extensionObject;
        #region IExtensible implementation for ConnectToServiceArgs
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
        #endregion
    }

    /// <summary>
    /// Serialization and deserialization type for the arguments
    /// of a session end request.
    /// </summary>
    [ProtoContract(Name = @"EndSessionArgs")]
    [Serializable]
    public partial class EndSessionArgs : global::ProtoBuf.IExtensible
    {
        private bool _ShutDown;

        /// <summary>
        /// Required, so false is written explicitly. EndSession copies it into the proxy's shutdown
        /// flag.
        /// </summary>
        [ProtoMember(1, IsRequired = true, Name = @"ShutDown", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool ShutDown
        {
            get { return _ShutDown; }
            set { _ShutDown = value; }
        }
        /// <summary>
        /// Same extension storage as the other two contracts.
        /// </summary>
        private ProtoBuf.IExtension extensionObject;
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
