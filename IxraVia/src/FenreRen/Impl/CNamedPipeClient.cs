/*
 * Keeps at most one connection to a named pipe on the local machine and moves length-prefixed
 * frames over it. StartService has to succeed before SendProtocol or SendData can write anything;
 * before that and after StopService they return false. Writes from any thread share one lock. A
 * background thread, started for each connection, reads frames until a read fails or the stream
 * ends, and then returns. The listener list is shared between the callers that register listeners
 * and that reading thread, so the thread works on a copy taken for each frame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading;

namespace FenreRen.Impl
{
    /// <summary>
    /// Client end of a service's named pipe. Frames go both ways as a kind byte, a length and the
    /// bytes; what the service sends is read on a thread of its own and handed to the registered
    /// listeners, binary frames to ProcessFeedback until one handles it, text to every
    /// OnProtocolReceived.
    /// </summary>
    public class CNamedPipeClient
    {
        /// <summary>
        /// Values of the kind byte at the head of every frame; ReadLoop treats any kind other than
        /// FRAME_TEXT as binary.
        /// </summary>
        public const byte FRAME_BINARY = 0;
        public const byte FRAME_TEXT = 1;

        /// <summary>
        /// Milliseconds that Connect waits for the server end before StartService gives up.
        /// </summary>
        private const int CONNECT_TIMEOUT = 2000;

        private NamedPipeClientStream mPipe;
        private readonly object mWriteLock = new object();
        private readonly List<IProtocolListener> mListeners = new List<IProtocolListener>();

        public bool StartService(string pipeName)
        {
            // Drops any earlier connection first, so the new pipe replaces the old one rather than
            // running beside it.
            StopService();
            NamedPipeClientStream pipe = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut);
            try
            {
                // A failed or timed-out connect, for example no server listening within the 2000
                // ms, ends here with false, and mPipe stays null.
                pipe.Connect(CONNECT_TIMEOUT);
            }
            catch (Exception)
            {
                pipe.Dispose();
                return false;
            }
            // The field is set only after a successful connect, so Send never sees a pipe that is
            // still connecting.
            mPipe = pipe;

            Thread reader = new Thread(ReadLoop);
            reader.IsBackground = true;
            // The thread gets this pipe as its argument instead of reading mPipe, so a later
            // StartService cannot redirect an older thread to the new pipe. As a background
            // thread, it does not keep the process alive on exit.
            reader.Start(pipe);
            return true;
        }

        public void StopService()
        {
            NamedPipeClientStream pipe = mPipe;
            // The field is cleared before disposing, so sends that start afterwards find no pipe
            // and return false.
            mPipe = null;
            if (pipe != null)
                pipe.Dispose();
        }

        public bool IsConnected()
        {
            NamedPipeClientStream pipe = mPipe;
            return pipe != null && pipe.IsConnected;
        }

        public bool SendProtocol(string protocol)
        {
            return Send(FRAME_TEXT, Encoding.UTF8.GetBytes(protocol));
        }

        public bool SendData(byte[] data)
        {
            return Send(FRAME_BINARY, data);
        }

        private bool Send(byte kind, byte[] payload)
        {
            // A local copy, so a concurrent StopService cannot null the field between the check
            // and the write.
            NamedPipeClientStream pipe = mPipe;
            if (pipe == null)
                return false;
            // Each frame is written whole under the lock, so two threads never interleave their
            // bytes on the pipe.
            lock (mWriteLock)
            {
                return WriteFrame(pipe, kind, payload);
            }
        }

        /// <summary>
        /// A listener registered twice is kept once.
        /// </summary>
        public void RegisterClientProtocolReceived(IProtocolListener listener)
        {
            lock (mListeners)
            {
                if (!mListeners.Contains(listener))
                    mListeners.Add(listener);
            }
        }

        public void UnregisterClientProtocolReceived(IProtocolListener listener)
        {
            lock (mListeners)
            {
                mListeners.Remove(listener);
            }
        }

        private void ReadLoop(object state)
        {
            Stream pipe = (Stream)state;
            byte kind;
            byte[] payload;
            while ((payload = ReadFrame(pipe, out kind)) != null)
            {
                IProtocolListener[] listeners;
                lock (mListeners)
                {
                    // A snapshot, so listeners can register or unregister from inside their
                    // callbacks and the lock is not held while they run.
                    listeners = mListeners.ToArray();
                }

                if (kind == FRAME_TEXT)
                {
                    string protocol = Encoding.UTF8.GetString(payload);
                    foreach (IProtocolListener listener in listeners)
                        listener.OnProtocolReceived(protocol);
                    continue;
                }

                foreach (IProtocolListener listener in listeners)
                {
                    // Each listener gets a new switcher over the same payload, so one listener's
                    // reading position does not shift what the next one reads; the loop stops at
                    // the first listener that returns true.
                    CFenreRenProtocolSwitcher ps = new CFenreRenProtocolSwitcher(payload);
                    if (listener.ProcessFeedback(ref ps))
                        break;
                }
            }
        }

        public static bool WriteFrame(Stream stream, byte kind, byte[] payload)
        {
            // Layout: the kind byte, the payload length as four bytes, then the payload. For
            // example, a 3-byte payload gives an 8-byte frame, with the length in bytes 1 to 4 in
            // BitConverter's machine byte order.
            byte[] frame = new byte[5 + payload.Length];
            frame[0] = kind;
            BitConverter.GetBytes(payload.Length).CopyTo(frame, 1);
            payload.CopyTo(frame, 5);
            try
            {
                stream.Write(frame, 0, frame.Length);
                stream.Flush();
                return true;
            }
            catch (Exception)
            {
                // A failed write or flush, for example on a broken or disposed pipe, is reported
                // as false rather than thrown.
                return false;
            }
        }

        /// <summary>
        /// Gives the next frame's bytes, or null when the pipe has closed.
        /// </summary>
        public static byte[] ReadFrame(Stream stream, out byte kind)
        {
            kind = 0;
            byte[] header = ReadExactly(stream, 5);
            if (header == null)
                return null;
            kind = header[0];
            // The length comes from header bytes 1 to 4, written by WriteFrame; a length of 0
            // gives an empty array without another read.
            return ReadExactly(stream, BitConverter.ToInt32(header, 1));
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            int offset = 0;
            try
            {
                while (offset < count)
                {
                    // Read may return fewer bytes than asked for, so the loop keeps going until
                    // count bytes have arrived.
                    int read = stream.Read(buffer, offset, count - offset);
                    // A read of 0 means the stream has ended; the caller gets null instead of a
                    // partial buffer.
                    if (read <= 0)
                        return null;
                    offset += read;
                }
            }
            catch (Exception)
            {
                // Read errors, such as those on a closed pipe, also end as null, which ends
                // ReadLoop.
                return null;
            }
            return buffer;
        }
    }
}
