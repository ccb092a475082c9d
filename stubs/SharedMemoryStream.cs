// Stand-in for the maker's inter-process communication library
// (Evveto.SharedComponents.Libraries.Communications.EvvetoIPC): a duplex message stream over a
// named shared-memory region, written from what the program asks of it.

#region Using directives

using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Threading;

#endregion

namespace Evveto.SharedComponents.Libraries.Communications.EvvetoIPC
{
    /// <summary>
    /// A duplex stream between the end that created a named shared-memory region and the end that
    /// opened it. What is written goes to the other end as one message at <see cref="Flush"/>.
    /// Read returns the bytes of the other end's message, waiting until one is there, then returns
    /// 0 until this end flushes its own message.
    /// </summary>
    public sealed class SharedMemoryStream : Stream
    {
        #region Constants

        /// <summary>
        /// Room for one message in each direction.
        /// </summary>
        private const int BufferSize = 64 * 1024;

        /// <summary>
        /// A flag and a length before the message bytes.
        /// </summary>
        private const int ChannelSize = 8 + BufferSize;

        /// <summary>
        /// A closed flag for each end.
        /// </summary>
        private const int HeaderSize = 8;

        private const int RegionSize = HeaderSize + 2 * ChannelSize;

        /// <summary>
        /// Milliseconds between two looks at the shared region while waiting.
        /// </summary>
        private const int PollInterval = 1;

        private const string ClosedMessage = "The shared memory stream is closed.";

        #endregion

        #region Initialization

        /// <summary>
        /// Create a new named region and return the creating end.
        /// </summary>
        /// <param name="name">Name of the region.</param>
        public static SharedMemoryStream CreateNew(string name)
        {
            return new SharedMemoryStream(MemoryMappedFile.CreateNew(name, RegionSize), 0);
        }

        /// <summary>
        /// Open a region that another end created and return the opening end.
        /// </summary>
        /// <param name="name">Name of the region.</param>
        /// <exception cref="FileNotFoundException">No region has that name.</exception>
        public static SharedMemoryStream OpenExisting(string name)
        {
            return new SharedMemoryStream(MemoryMappedFile.OpenExisting(name), 1);
        }

        private SharedMemoryStream(MemoryMappedFile file, int end)
        {
            _file = file;
            _view = file.CreateViewAccessor(0, RegionSize);
            _end = end;
        }

        #endregion

        #region Stream Members

        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return true; }
        }

        public override long Length
        {
            get { throw new NotSupportedException(); }
        }

        public override long Position
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Read from the other end's message, waiting for one when this end has flushed since the
        /// last one.
        /// </summary>
        /// <exception cref="IOException">This end is closed, or the other end is closed and sent
        /// nothing more.</exception>
        public override int Read(byte[] buffer, int offset, int count)
        {
            while (_incoming == null && !TakeMessage())
            {
                Thread.Sleep(PollInterval);
            }

            int read = Math.Min(count, _incoming.Length - _incomingPosition);

            Array.Copy(_incoming, _incomingPosition, buffer, offset, read);
            _incomingPosition += read;
            return read;
        }

        /// <summary>
        /// Add to the message that the next <see cref="Flush"/> sends.
        /// </summary>
        /// <exception cref="IOException">One of the ends is closed.</exception>
        public override void Write(byte[] buffer, int offset, int count)
        {
            lock (_gate)
            {
                ThrowIfClosed();
            }

            _outgoing.Write(buffer, offset, count);
        }

        /// <summary>
        /// Send what was written as one message, once the other end has taken the previous one.
        /// Does nothing when nothing was written.
        /// </summary>
        /// <exception cref="IOException">One of the ends is closed.</exception>
        public override void Flush()
        {
            if (_outgoing.Length == 0)
                return;

            while (!PutMessage())
            {
                Thread.Sleep(PollInterval);
            }

            _outgoing.SetLength(0);
            _incoming = null;
        }

        /// <summary>
        /// Mark this end closed, so that reads and writes at both ends fail.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            lock (_gate)
            {
                if (disposing && _view != null)
                {
                    Thread.MemoryBarrier();
                    _view.Write(4 * _end, 1);
                    _view.Dispose();
                    _file.Dispose();
                    _view = null;
                }
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Locals

        /// <summary>
        /// Take the other end's message when one is there.
        /// </summary>
        /// <returns>False when there is none yet.</returns>
        private bool TakeMessage()
        {
            lock (_gate)
            {
                long inbox = ChannelOffset(1 - _end);

                // The closed flags are read before the message flag, so a message that the other
                // end flushed before closing is still delivered.
                bool closed = IsClosed;

                Thread.MemoryBarrier();
                if (_view == null || _view.ReadInt32(inbox) == 0)
                {
                    if (closed)
                        throw new IOException(ClosedMessage);

                    return false;
                }

                Thread.MemoryBarrier();
                _incoming = new byte[_view.ReadInt32(inbox + 4)];
                _view.ReadArray(inbox + 8, _incoming, 0, _incoming.Length);
                _incomingPosition = 0;
                Thread.MemoryBarrier();
                _view.Write(inbox, 0);
                return true;
            }
        }

        /// <summary>
        /// Send the written bytes when the other end has taken the previous message.
        /// </summary>
        /// <returns>False when the previous message is still there.</returns>
        private bool PutMessage()
        {
            lock (_gate)
            {
                long outbox = ChannelOffset(_end);

                ThrowIfClosed();
                if (_view.ReadInt32(outbox) != 0)
                    return false;

                byte[] message = _outgoing.ToArray();

                _view.Write(outbox + 4, message.Length);
                _view.WriteArray(outbox + 8, message, 0, message.Length);
                Thread.MemoryBarrier();
                _view.Write(outbox, 1);
                return true;
            }
        }

        /// <summary>
        /// True when this end or the other end is closed.
        /// </summary>
        private bool IsClosed
        {
            get { return _view == null || _view.ReadInt32(4 * (1 - _end)) != 0; }
        }

        private void ThrowIfClosed()
        {
            if (IsClosed)
                throw new IOException(ClosedMessage);
        }

        /// <summary>
        /// Offset of the channel that <paramref name="writer"/> writes to.
        /// </summary>
        private static long ChannelOffset(int writer)
        {
            return HeaderSize + writer * ChannelSize;
        }

        #endregion

        #region Fields

        private readonly MemoryMappedFile _file;

        private MemoryMappedViewAccessor _view;

        /// <summary>
        /// 0 for the creating end, 1 for the opening end.
        /// </summary>
        private readonly int _end;

        /// <summary>
        /// What was written since the last flush.
        /// </summary>
        private readonly MemoryStream _outgoing = new MemoryStream();

        /// <summary>
        /// The other end's message being read, or null when the next read waits for a new one.
        /// </summary>
        private byte[] _incoming;

        private int _incomingPosition;

        /// <summary>
        /// Keeps a close on one thread from freeing the region under a wait on another.
        /// </summary>
        private readonly object _gate = new object();

        #endregion
    }
}
