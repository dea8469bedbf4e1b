using System;
using System.Collections.Concurrent;
using System.Threading;
using I2CWrapper;
using RFsynth6.Model;
using Utility;

namespace ProducerConsumer
{
    /// <summary>
    /// Hands each received frame, in order, to Owner.HandleMsg on the queue's own thread. A frame
    /// whose handling throws is logged and the next one is handled; Dispose handles what is
    /// queued, then ends the thread.
    /// </summary>
    public class ProducerConsumerQueue
    {
        private readonly HardwareBase owner;
        private readonly BlockingCollection<byte[]> tasks = new BlockingCollection<byte[]>();
        private readonly Thread worker;

        public ProducerConsumerQueue(HardwareBase owner)
        {
            this.owner = owner;
            worker = new Thread(Consume) { Name = "ProducerConsumerQueue", IsBackground = true };
            worker.Start();
        }

        public HardwareBase Owner
        {
            get { return owner; }
        }

        public void EnqueueTask(byte[] task)
        {
            tasks.Add(task);
        }

        public void Dispose()
        {
            tasks.CompleteAdding();
            worker.Join();
        }

        private void Consume()
        {
            foreach (byte[] task in tasks.GetConsumingEnumerable())
            {
                try
                {
                    owner.HandleMsg(task);
                }
                catch (Exception ex)
                {
                    DebugQueue.Instance.Add(DebugQueue.DiagDebugType.Error, DebugQueue.DiagSource.Model, "Consume", ex.Message + " ; " + I2cInterface.ByteArrayToString(task));
                }
            }
        }
    }
}
