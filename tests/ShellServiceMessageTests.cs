/*
 * Drives the request and response contracts over a pair of shared-memory ends inside one thread.
 * The client end writes and flushes a request, the shell end reads it and writes back a response,
 * and the client end reads that response. Each read can stop at the message boundary because, once
 * a message is used up, the stream's Read returns 0 until that end flushes again.
 */
using System;
using System.IO;
using Evveto.SharedComponents.Applications.ServiceController.Services.Prototypes;
using Evveto.SharedComponents.Libraries.Communications.EvvetoIPC;
using ProtoBuf;
using Xunit;

namespace Evveto.SharedComponents.Applications.ServiceController.Tests
{
    /// <summary>
    /// The messages of Services/Prototypes over shared memory, read and written as ShellService's
    /// ProcessMessages does: one request read, one response written and flushed.
    /// </summary>
    public class ShellServiceMessageTests
    {
        /// <summary>
        /// The client and shell arguments must be the two ends of one region. Otherwise the shell's
        /// Deserialize waits forever for a message that never comes.
        /// </summary>
        private static ShellServiceResponse RoundTrip(Stream client, Stream shell, ShellServiceRequest request, Action<ShellServiceRequest, ShellServiceResponse> process)
        {
            Serializer.Serialize(client, request);
            // Without this flush the request stays in the client's buffer, and the shell's read
            // below keeps polling.
            client.Flush();

            // Error and Message start out empty, so the callback can set their fields directly.
            // Any field left unset keeps its default, so Code stays None.
            ShellServiceResponse response = new ShellServiceResponse { Error = new ShellServiceError(), Message = new ShellServiceResponseMessage() };
            // Deserialize ends when Read returns 0 after the whole request is consumed. The
            // shell's Flush then clears the consumed message, so its next read waits for a new
            // one.
            process(Serializer.Deserialize<ShellServiceRequest>(shell), response);
            Serializer.Serialize(shell, response);
            shell.Flush();

            // The client flushed after its last read, so this call waits for the shell's message
            // instead of returning 0 right away.
            return Serializer.Deserialize<ShellServiceResponse>(client);
        }

        [Fact]
        public void ClientSession_CarriesEachRequestAndItsResponse()
        {
            // A client creates the memory and starts the program with -ipc NAME, which opens it.
            string name = "/ServiceControllerTest-" + Guid.NewGuid();

            // The creating end must exist first, because OpenExisting throws FileNotFoundException
            // when no region has the name.
            using (SharedMemoryStream client = SharedMemoryStream.CreateNew(name))
            using (SharedMemoryStream shell = SharedMemoryStream.OpenExisting(name))
            {
                ShellServiceResponse begin = RoundTrip(client, shell,
                    new ShellServiceRequest { RpcId = ShellServiceRequest.RpcIds.BeginSession, Args = new ShellServiceRequestArgs { BeginSession = new BeginSessionArgs { LicenseKey = "KEY" } } },
                    (request, response) =>
                    {
                        Assert.Equal("KEY", request.Args.BeginSession.LicenseKey);
                        response.Error.Code = ShellServiceError.ErrorCode.NotLicensed;
                        response.Error.Message = "refused";
                    });
                Assert.Equal(ShellServiceError.ErrorCode.NotLicensed, begin.Error.Code);
                Assert.Equal("refused", begin.Error.Message);

                ShellServiceResponse query = RoundTrip(client, shell,
                    new ShellServiceRequest { RpcId = ShellServiceRequest.RpcIds.QueryServices },
                    (request, response) =>
                    {
                        Assert.Equal(ShellServiceRequest.RpcIds.QueryServices, request.RpcId);
                        // A request sent without Args comes back with Args null, not an empty
                        // object.
                        Assert.Null(request.Args);
                        response.Message.ServiceNames.Add("ModuleService");
                    });
                Assert.Equal(new[] { "ModuleService" }, query.Message.ServiceNames);

                ShellServiceResponse connect = RoundTrip(client, shell,
                    new ShellServiceRequest { RpcId = ShellServiceRequest.RpcIds.ConnectToService, Args = new ShellServiceRequestArgs { ConnectToService = new ConnectToServiceArgs { ServiceName = "ModuleService" } } },
                    (request, response) => response.Message.StreamName = "/" + request.Args.ConnectToService.ServiceName + "-1");
                Assert.Equal("/ModuleService-1", connect.Message.StreamName);

                ShellServiceResponse end = RoundTrip(client, shell,
                    new ShellServiceRequest { RpcId = ShellServiceRequest.RpcIds.EndSession, Args = new ShellServiceRequestArgs { EndSession = new EndSessionArgs { ShutDown = true } } },
                    (request, response) => Assert.True(request.Args.EndSession.ShutDown));
                // The callback sets no error, so this checks the default that was given at 747.
                Assert.Equal(ShellServiceError.ErrorCode.None, end.Error.Code);
            }
        }

        [Fact]
        public void ClosedClient_FailsTheShellsReadWithIOException()
        {
            // ProcessMessages takes an IOException from the read as a lost peer.
            string name = "/ServiceControllerTest-" + Guid.NewGuid();

            using (SharedMemoryStream shell = SharedMemoryStream.CreateNew(name))
            {
                // Disposing the opening end sets its closed flag, while the shell's own mapping
                // keeps the region alive.
                SharedMemoryStream.OpenExisting(name).Dispose();

                // No message is waiting and the other end's flag is set, so TakeMessage throws
                // instead of polling.
                Assert.Throws<IOException>(() => Serializer.Deserialize<ShellServiceRequest>(shell));
            }
        }

        [Fact]
        public void Contracts_WriteRequiredFieldsAndLeaveUnsetOnesOut()
        {
            using (MemoryStream request = new MemoryStream())
            using (MemoryStream response = new MemoryStream())
            {
                // RpcId None is still written, so an empty request is never an empty message.
                Serializer.Serialize(request, new ShellServiceRequest());
                // In protobuf encoding, 0x08 is the tag of field 1 as a varint and 0x00 is its
                // zero value.
                Assert.Equal(new byte[] { 0x08, 0x00 }, request.ToArray());

                // A response that failed before its message was made carries the error alone.
                Serializer.Serialize(response, new ShellServiceResponse { Error = new ShellServiceError { Code = ShellServiceError.ErrorCode.UnknownException } });
                response.Position = 0;

                ShellServiceResponse read = Serializer.Deserialize<ShellServiceResponse>(response);

                Assert.Equal(ShellServiceError.ErrorCode.UnknownException, read.Error.Code);
                // An error message that was never set reads back as an empty string, not null.
                Assert.Equal("", read.Error.Message);
                // Message was never set, so it is left out of the bytes and comes back null.
                Assert.Null(read.Message);
            }
        }
    }
}
