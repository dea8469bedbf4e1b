/*
 * Runs a background thread that keeps polling an I2C wrapper for received byte arrays. Each array
 * goes unchanged to the producer-consumer queue, and a formatted string of it goes to the debug
 * queue and the diagnostic log. The thread starts in the constructor and runs until Dispose clears
 * the running flag and waits for it.
 */
using ProducerConsumer;
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Collections.Generic;
using DiagLevel = Utility.DebugQueue.DiagDebugType;
using DiagSource = Utility.DebugQueue.DiagSource;
using I2CWrapper;
using Utility;

namespace RFsynth6.Model {
    public class PollSerial {
        private ProducerConsumerQueue outputQueue;
        private ConcurrentQueue<string> debugQueue;
        private readonly Thread _pollLoop;
        private I2CPointer i2cPointer;
        private I2CInterface i2cWrapper;
        private bool runningFlag = true;
        private byte port;

        public PollSerial(byte port, I2CInterface pI2cWrapper, ProducerConsumerQueue queue, ConcurrentQueue<string> messagesInDebug) {
            this.port = port;
            i2cWrapper = pI2cWrapper;
            DebugQueue.Instance.Add(DiagLevel.Verbose, DiagSource.RFModel, "PollSerial", "Starting thread");

            // Both queues are set before the thread starts, so the loop never sees them unset.
            outputQueue = queue;
            debugQueue = messagesInDebug;
            I2cInterface.NumberOfDocks();
            i2cPointer = I2CPointer.Instance;
            _pollLoop = new Thread(PollLoop);
            _pollLoop.Start();
        }

        private void PollLoop() {
            DebugQueue.Instance.Add(DiagLevel.Verbose, DiagSource.RFModel, "PollLoop", "loop starting");
            while (runningFlag) {
                try {
                    List<byte[]> resultList;
                    if (i2cWrapper.RxString(out resultList)) {
                        foreach (var received in resultList) {
                            var s = I2cInterface.ByteArrayToFormattedString(received);
                            DebugQueue.Instance.Add(DiagLevel.Verbose, DiagSource.RFModel, "PollLoop",  port+ " : "+s);
                            outputQueue.EnqueueTask(received);
                            debugQueue.Enqueue(s);
                        }
                    } else {
                        // Nothing received, so the loop waits 50 ms before polling again rather
                        // than spinning.
                        Thread.Sleep(50);
                    }
                } catch (Exception ex) {
                    DebugQueue.Instance.Add(DiagLevel.Error, DiagSource.RFModel, "PollLoop", port + " : " + ex.Message);
                    // Any failure is logged with the port number and the loop backs off 500 ms,
                    // then keeps polling; an exception never ends the thread.
                    Thread.Sleep(500);
                }
            }
            DebugQueue.Instance.Add(DiagLevel.Verbose, DiagSource.RFModel, "PollLoop", "loop exiting");
        }

        /// <summary>
        /// Blocks the caller until the current pass finishes, which can take up to the 500 ms error
        /// back-off.
        /// </summary>
        public void Dispose() {
            runningFlag = false;
            _pollLoop.Join();
        }
    }
}
