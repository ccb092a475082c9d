/*
 * Provides the shell service: a by-name registry of exported services, lookup of exported views,
 * license checks, and view-change and lost-peer events. ShellServiceProxy serves one client per
 * connection on its own thread. It reads protobuf ShellServiceRequest messages from a stream,
 * dispatches each by RpcId and writes a response back. Until a BeginSession request supplies a
 * valid key, every other request is refused as not licensed. The loop stops after EndSession, on a
 * stream IO failure, or when application exit marks the session ended. An unexpected stop raises
 * LostPeer, and a requested shutdown closes the application on the UI thread.
 */
#region Using directives

using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using ProtoBuf;
using Evveto.SharedComponents.Applications.ServiceController.Common.Attributes;
using Evveto.SharedComponents.Applications.ServiceController.Common.Services;
using Evveto.SharedComponents.Applications.ServiceController.Services.Prototypes;
using Evveto.SharedComponents.Services;

using Evveto.SharedComponents.Libraries.Communications.EvvetoIPC;
using Evveto.SharedComponents.Libraries.Licensing;

#endregion

namespace Evveto.SharedComponents.Applications.ServiceController.Services
{
    /// <summary>
    /// Exported only as IShellService, so both App and Shell import it by that contract.
    /// </summary>
    [Export(typeof(IShellService))]
    public class ShellService : IShellService, IServiceBase
    {
        #region Service Message & Event Handling

        private Dictionary<string, IServiceBase> _servicesByName;

        /// <summary>
        /// Built once, on first access, from ExportedServices. Later recomposition of
        /// ExportedServices is not reflected here. When two services share a ServiceName, the one
        /// enumerated last wins.
        /// </summary>
        protected IDictionary<string, IServiceBase> ServicesByName
        {
            get
            {
                if (_servicesByName == null)
                {
                    _servicesByName = new Dictionary<string, IServiceBase>();

                    foreach (IServiceBase instance in ExportedServices)
                    {
                        _servicesByName[instance.ServiceName] = instance;
                    }
                }

                return _servicesByName;
            }
        }

        #endregion

        #region Operations

        /// <summary>
        /// Process a service message.
        /// </summary>
        private class ShellServiceProxy : IServiceProxy
        {
            #region Types

            /// <summary>
            /// Shared signature of the four request handlers, so ProcessMessages can pick one
            /// before deciding whether it may run.
            /// </summary>
            private delegate void ProcessRequest(ShellServiceRequest request, ShellServiceResponse response);

            #endregion

            #region Service Lifetime Controls

            /// <summary>
            /// Begin a new application session using a provided license key.
            /// </summary>
            /// <param name="request">Session arguments.</param>
            /// <param name="response">Session response.</param>
            [SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "ServiceController")]
            void BeginSession(ShellServiceRequest request, ShellServiceResponse response)
            {
                // Licensing is per proxy, so per connection. A later failing key resets it to
                // false even after an earlier success.
                _isLicensed = _service.CheckLicense(request.Args.BeginSession.LicenseKey);

                if (!_isLicensed)
                {
                    response.Error.Code = ShellServiceError.ErrorCode.NotLicensed;
                    response.Error.Message = Resources.LicenseCheckFailure;
                }
            }

            /// <summary>
            /// Discover local services.
            /// </summary>
            void QueryServices(ShellServiceRequest request, ShellServiceResponse response)
            {
                // Lists every registered name, whether or not that service can create a proxy.
                foreach (string key in _service.ServicesByName.Keys)
                {
                    response.Message.ServiceNames.Add(key);
                }
            }

            /// <summary>
            /// Connect to a local service.
            /// </summary>
            [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "System.String.Format(System.String,System.Object)"),
             SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "System.String.Format(System.String,System.Object,System.Object)"),
             SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "Evveto.SharedComponents.Applications.ServiceController.Services.Prototypes.ShellServiceError.set_Message(System.String)"),
             SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
            void ConnectToService(ShellServiceRequest request, ShellServiceResponse response)
            {
                string name = request.Args.ConnectToService.ServiceName;

                // There are three outcomes. An unknown name gets an UnknownService error. A known
                // service whose CreateProxy returns null gets a reply with no error and no stream
                // name. Otherwise the reply carries the new stream's name.
                if (_service.ServicesByName.ContainsKey(name))
                {
                    IServiceProxy proxy = _service.ServicesByName[name].CreateProxy();

                    if (proxy != null)
                    {
                        Guid cookie = Guid.NewGuid();
                        // For a service named "Calc" this gives "/Calc-" followed by a fresh GUID,
                        // so each connection gets its own stream.
                        String stream = String.Format("/{0}-{1}", name, cookie.ToString());

                        // The stream is created and the service's messenger thread started before
                        // the response with its name is written, so the stream exists when the
                        // client opens it.
                        proxy.Connect(SharedMemoryStream.CreateNew(stream));
                        response.Message.StreamName = stream;
                    }
                }
                else
                {
                    response.Error.Code = ShellServiceError.ErrorCode.UnknownService;
                    response.Error.Message = String.Format("Service \"{0}\" unknown.", name);
                }
            }

            /// <summary>
            /// End the client session.
            /// </summary>
            void EndSession(ShellServiceRequest request, ShellServiceResponse response)
            {
                // The loop tests this only after writing the current response, so EndSession is
                // still answered.
                _isSessionEnded = true;
                _isShutdownRequested = request.Args.EndSession.ShutDown;
            }

            /// <summary>
            /// Serialize and dispatch received message to the appropriate method.
            /// </summary>
            void ProcessMessages()
            {
                do
                {
                    ShellServiceResponse response = new ShellServiceResponse();
                    // Created before the try, so the generic catch can fill it even when
                    // deserialization fails.
                    response.Error = new ShellServiceError();

                    try
                    {
                        // Blocks until the client writes a whole request.
                        ShellServiceRequest request = Serializer.Deserialize<ShellServiceRequest>(_messageStream);
                        ProcessRequest processor = null;

                        response.Error.Code = ShellServiceError.ErrorCode.None;
                        // Each request gets a fresh message for its handler to fill in.
                        response.Message = new ShellServiceResponseMessage();

                        switch (request.RpcId)
                        {
                            case ShellServiceRequest.RpcIds.BeginSession:
                                processor = BeginSession;
                                break;
                            case ShellServiceRequest.RpcIds.ConnectToService:
                                processor = ConnectToService;
                                break;
                            case ShellServiceRequest.RpcIds.QueryServices:
                                processor = QueryServices;
                                break;
                            case ShellServiceRequest.RpcIds.EndSession:
                                processor = EndSession;
                                break;
                            // None, and any id not listed, leave processor null. They are answered
                            // with an empty message and error code None.
                            case ShellServiceRequest.RpcIds.None:
                                break;
                        }

                        if (processor != null)
                        {
                            // Delegate equality compares target and method, so this identifies the
                            // BeginSession handler on this proxy.
                            if (processor == BeginSession || _isLicensed)
                            {
                                processor(request, response);
                            }
                            else
                            {
                                response.Error.Code = ShellServiceError.ErrorCode.NotLicensed;
                                response.Error.Message = Resources.LicenseCheckFailure;
                            }
                        }
                    }
                    catch (System.IO.IOException)
                    {
                        // A stream failure on read ends the loop without writing a response.
                        break;
                    }
                    catch (Exception e)
                    {
                        // Any other failure is still answered, with UnknownException and the
                        // exception's message.
                        Trace.Switch.Exception(e);
                        response.Error.Code = ShellServiceError.ErrorCode.UnknownException;
                        response.Error.Message = e.Message;
                    }

                    try
                    {
                        Serializer.Serialize(_messageStream, response);
                        // Flushed, so the client can read the response before the loop blocks on
                        // the next request.
                        _messageStream.Flush();
                    }
                    catch (System.IO.IOException)
                    {
                        break;
                    }
                } while (!_isSessionEnded);

                // Reached without the flag only after an IO failure, which is treated as a lost
                // client. App handles LostPeer by shutting down.
                if (!_isSessionEnded)
                {
                    _service.OnLostPeer();
                }

                if (_isShutdownRequested)
                {
                    // This runs on the messenger thread, and Shutdown must run on the UI thread.
                    // Invoke waits until the shutdown call has run.
                    Application.Current.Dispatcher.Invoke(new System.Action(() =>
                    {
                        System.Windows.Application.Current.Shutdown();
                    }));
                }
            }

            #endregion

            #region IServiceTransaction Members

            /// <summary>
            /// Create a new Client/Service Connection.
            /// </summary>
            /// <param name="stream">Transaction stream.</param>
            public void Connect(System.IO.Stream stream)
            {
                _messageStream = stream;
                // Each Connect starts one background reader for the given stream. The proxy
                // assumes it is connected once.
                _messengerThread = new System.Threading.Thread(ProcessMessages);
                _messengerThread.Start();
            }

            /// <summary>
            /// Terminate the connect.
            /// </summary>
            public void Disconnect()
            {
                // Nulling the thread makes IsConnected false, so a second Disconnect does nothing.
                if (IsConnected)
                {
                    _messengerThread = null;
                    _messageStream.Flush();
                    _messageStream.Close();
                }
            }

            /// <summary>
            /// True when connected to a client.
            /// </summary>
            public bool IsConnected
            {
                get { return (_messengerThread != null && _messageStream != null); }
            }

            #endregion

            #region Event Handlers

            /// <summary>
            /// WPF shell [window] attempts to terminate an application,
            /// close the session.
            /// </summary>
            /// <param name="sender">Who sent the notification.</param>
            /// <param name="e">Event Arguments.</param>
            public void OnExit(object sender, ExitEventArgs e)
            {
                // Also stops ProcessMessages from raising LostPeer when the stream closes under
                // it.
                _isSessionEnded = true;   // notify ProcessMessages() to return gracefully
                Disconnect();
            }

            #endregion

            #region Initialization

            /// <summary>
            /// Create a new <see cref="ShellServiceProxy"/>.
            /// </summary>
            /// <param name="shell_service">An <see cref="ShellService"/> associated with this proxy.</param>
            internal ShellServiceProxy(ShellService shell_service)
            {
                _service = shell_service;

                // Proxies may be built on a messenger thread, as in ConnectToService, so the Exit
                // subscription is marshalled to the UI thread. Invoke blocks until it is done.
                Application.Current.Dispatcher.Invoke(new System.Action(() =>
                {
                    Application.Current.Exit += OnExit;
                }));
            }

            #endregion

            #region Fields

            /// <summary>
            /// Service instance.
            /// </summary>
            private ShellService _service;

            /// <summary>
            /// Client transaction stream.
            /// </summary>
            private System.IO.Stream _messageStream;

            /// <summary>
            /// Receives messages from clients, responds to messages, and sends notifications to clients.
            /// </summary>
            private System.Threading.Thread _messengerThread;

            /// <summary>
            /// Tracks whether proper license was provided.
            /// </summary>
            private bool _isLicensed;

            /// <summary>
            /// True if client may close session; setting it to true will
            /// break dispatch loop.
            /// </summary>
            private bool _isSessionEnded;

            /// <summary>
            /// True if client requested that services shutdown.
            /// </summary>
            private bool _isShutdownRequested;

            #endregion
        }

        #endregion

        #region IShellService Members & Locals

        /// <summary>
        /// Return associated service by name.
        /// </summary>
        public IServiceBase FindService(string name)
        {
            // Unknown names give null rather than throwing. App relies on this for DefaultService.
            if (!ServicesByName.ContainsKey(name))
                return null;

            return ServicesByName[name];
        }

        /// <summary>
        /// Return exported view by name.
        /// </summary>
        public Control FindExportedView(string name)
        {
            Control result = null;

            // The first export whose metadata Name matches wins. Reading Value creates the control
            // if it does not exist yet. No match gives null.
            foreach (Lazy<Control, IQueryView> exported_view in ExportedViews)
            {
                if (exported_view.Metadata.Name == name)
                {
                    result = exported_view.Value;
                    break;
                }
            }

            return result;
        }

        public bool CheckLicense(string licenseKey)
        {
            bool result = false;

            try
            {
                LicenseService licenseService = new LicenseService("SvcCtrlr");
                // A new LicenseService is created for each check. Any exception, such as a missing
                // license store, is traced and counts as invalid.
                result = licenseService.IsKeyValid(licenseKey);
            }
            catch (Exception e)
            {
                Trace.Switch.Exception(e);
                result = false;
            }

            return result;
        }

        #endregion

        #region IShellService

        /// <summary>
        /// AllowRecomposition lets this import update when the catalog changes, but ServicesByName
        /// keeps its first snapshot.
        /// </summary>
        [ImportMany(AllowRecomposition=true)]
        public IEnumerable<IServiceBase> ExportedServices { get; set; }

        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures"),
        ImportMany("ViewItem", AllowRecomposition = true)]
        public IEnumerable<Lazy<Control, IQueryView>> ExportedViews { get; set; }

        [Import]
        public IModuleService ModuleService { get; set; }

        /// <summary>
        /// Set by App in standalone mode. StartPage and Title both derive from it and are null or
        /// empty until it is set.
        /// </summary>
        public IServiceBase StartupService { get; set; }

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public IList<string> StartupArguments { get; set; }

        public Control StartPage
        {
            get
            {
                Control result = null;

                // Null when there is no startup service or it names no default view.
                if (StartupService != null && StartupService.DefaultView != null)
                   result = FindExportedView(StartupService.DefaultView);

                return result;
            }
        }

        public string Title
        {
            get
            {
                string result = String.Empty;

                if (StartupService != null)
                    result = StartupService.ServiceTitle;

                return result;
            }
        }

        #region IShellService - Client Connection Accessors

        /// <summary>
        /// Notifies service of a loss of a client connection to services.
        /// </summary>
        public event EventHandler LostPeer;

        /// <summary>
        /// Provide event calling method to notify clients of a
        /// loss of services.
        /// </summary>
        private void OnLostPeer()
        {
            // When raised from ProcessMessages, handlers run on the messenger thread, so they must
            // marshal any UI work.
            if (LostPeer != null)
            {
                LostPeer(this, EventArgs.Empty);
            }
        }

        #endregion

        #endregion

        #region IServiceBase

        public string ServiceName
        {
            get { return "ShellService"; }
        }

        public string ServiceTitle
        {
            get { return "Shell"; }
        }

        public string DefaultView
        {
            get
            {
                return null;
            }
        }

        public IServiceProxy CreateProxy()
        {
            // Each call gives a new, unconnected proxy. The caller must call Connect with a stream
            // to start it.
            return new ShellServiceProxy(this);
        }

        #endregion

        #region IShellService - Shell View

        public void ShowView(string viewName, string viewTitle)
        {
            // With no subscriber this does nothing, so the Shell window must already exist.
            if (ViewChanged != null)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // Item1 is the view name and Item2 the window title, as Shell reads them.
                    ViewChanged(this, new Evveto.SharedComponents.Services.EventArgs<Tuple<string, string>>(new Tuple<string, string>(viewName, viewTitle)));

                }));

            }
        }

        public event EventHandler<Evveto.SharedComponents.Services.EventArgs<Tuple<string, string>>> ViewChanged;

        #endregion
    }
}
