using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace CalvoVia
{
    // ==================== VIRTUAL UART CLASS =====================
    // Implements an interface to translate normal, serial-object-read/write to an ISOBUS messages read/write over Universal Terminal ISOBUS network
    // I/O from/to a virtual serial port is redirected to ISOBUS UT messages (Working set: 253 to external controller) 
    internal class VirtualUartStream : Stream
    {
        private ControlFunction cf;                     // ControlFunction callback object

        private int readTimeout = 10;                   // millisecond timeout of serial read

        private Stopwatch stopWatchRx;                  // Stopwatch to control load of ISOBUS Frames from IDLE

        private readonly Queue<byte> rxQueue;           // Queue for incoming CAN Frames bytes

        public byte SA_Sender;                          // Functionality (task controller) SA (253 for working set 0)

        private byte tanTx;                             // TAN for outgoing CAN messages

        private long position;

        private long PopCounterOK;                      // Number of ISOBUS Transport Protocol message Frames successfully received
        private long PopCounterErrors;                  // Number of ISOBUS Transport Protocol message Frames failed to be received until the end

        private Thread m_ReadThread;

        public int ZeroCount;


        /// <summary>
        /// Starts with an empty receive queue, transaction number 0 and sender address 253.
        /// Outgoing data is addressed to the given control function's SA.
        /// </summary>
        public VirtualUartStream(ControlFunction _cf)
        {
            rxQueue = new Queue<byte>();
            stopWatchRx = new Stopwatch();

            tanTx = 0;

            SA_Sender = 253;

            position = 0;

            PopCounterOK = 0;
            PopCounterErrors = 0;
            ZeroCount = 0;

            cf = _cf;
        }

        public override int ReadTimeout
        {
            get
            {
                return readTimeout;
            }
            set
            {
                readTimeout = value;
            }
        }

        public override bool CanRead => true;

        public override bool CanSeek => false;

        public override bool CanWrite => true;

        public override long Length => rxQueue.Count;

        public override long Position { get => position; set => position = value; }

        public override void Flush() { lock (rxQueue) rxQueue.Clear(); }

        // Push received bytes in the FIFO Queue
        public void Push(byte b)
        {
            // Push and Read run on different threads, so every access to the queue is done under
            // this lock.
            lock (rxQueue)
            {
                rxQueue.Enqueue(b);
            }
        }

        // --- Read Serial Method (blocking function with timeout) ---
        public override int Read(byte[] buffer, int offset, int count)
        {
            // Blocks until count bytes arrive, or until no new byte has come for longer than
            // readTimeout. The timer restarts after each byte, so the timeout is measured from the
            // last byte received, not from the call.
            int received = 0;

            stopWatchRx = Stopwatch.StartNew();
            received = 0;
            while (received < count)
            {
                byte by = 0;
                int queued = 0;
                lock (rxQueue)
                {
                    // The count check and the dequeue share one lock, so the byte taken is the one
                    // the check saw.
                    queued = rxQueue.Count;
                    if (queued > 0) by = rxQueue.Dequeue();
                }
                if (queued > 0)
                {
                    buffer[received + offset] = by;
                    received++;
                    stopWatchRx.Restart();
                }    
                else
                {
                    // Each empty poll sleeps 50 ms. With the default 10 ms timeout, one empty poll
                    // already exceeds it, so a single gap ends the read.
                    Thread.Sleep(50);

                    // READ TIMEOUT:
                    TimeSpan xTimeSpan = stopWatchRx.Elapsed;
                    if(readTimeout != Timeout.Infinite && xTimeSpan.TotalMilliseconds > readTimeout)       // READ OPERATIONS WITH  TIMEOUT SET
                    {
                        break;
                    }
                }
            }
            stopWatchRx.Stop();

            // Can be less than count, and is 0 when nothing arrived before the timeout.
            return received;
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return 0;
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            // Write splits the caller's bytes into chunks of at most 6, one proprietary message
            // each. For example, 14 bytes go out as 6, 6 and 2; a count of 0 sends nothing.
            int i = 0;

            // Prepare Transport Protocol assembler:
            Byte[] xTxData = new Byte[6];
            Byte TxSrcAddress = SA_Sender;
            Byte TxDestAddress = cf.SA;

            int remaining = count;
            int sent = 0;
            while (remaining > 0)
            {
                int chunkLen = 6;
                if (remaining < 6) chunkLen = remaining;
                // Only the first chunkLen bytes are refreshed, and chunkLen is passed as the payload length.
                for (i = 0; i < chunkLen; i++) xTxData[i] = buffer[offset + sent + i];

                // Each chunk takes the next transaction number; tanTx is a byte, so it wraps from
                // 255 to 0.
                cf.networkInfo.CAN_Send(
                    cf.networkInfo.Send_PropA_DDTerminal(
                        TxSrcAddress, TxDestAddress, xTxData, chunkLen, tanTx++));
                sent += chunkLen;
                remaining -= chunkLen;
            }
        }
    }
}
