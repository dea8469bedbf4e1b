/*
 * A console view model for the device. A DispatcherTimer drains the model's debug message queue
 * into MessagesIn on each tick. At construction, the command names are read by reflection from the
 * command type into two pick lists. Each send command turns the current input into a command
 * string, shows it in SendFormatted and transmits it through mainModel.Rf6.TxString. If the send
 * throws, SendFormatted is overwritten with the exception message. The serial number command
 * builds that string from the YY, WW and XXXX digits plus a hardware pair.
 */
using System;
using System.Reflection;
using System.Windows.Threading;
using I2CWrapper;
using MvvmHelper;
using RFsynth6.ReportLogHelpers;
using RFsynth6.Model;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace RFsynth6.ViewModel
{
    /// <summary>
    /// One received device message, stamped when the poll timer picked it up.
    /// </summary>
    public class MessageLog : ObservableObject
    {
        private string message;
        private DateTime timestamp;
        private int msgCount;


        /// <summary>
        /// The setters raise no change notification. The tick sets all three values in an object
        /// initializer before inserting the record, so the grid sees them already filled.
        /// </summary>
        public string Message
        {
            get { return message; }
            set { message = value; }
        }

        public DateTime Timestamp
        {
            get { return timestamp; }
            set { timestamp = value; }
        }

        public int MsgCount
        {
            get { return msgCount; }
            set { msgCount = value; }
        }
    }

    /// <summary>
    /// Device console: polls received messages, sends raw or listed commands, and writes serial
    /// numbers.
    /// </summary>
    class EngineeringViewModel : ObservableObject
    {
        private TopLevelModel mainModel;
        /// <summary>
        /// Created with the object, so its Tick runs on the dispatcher of the constructing thread.
        /// That is also where messagesIn is changed.
        /// </summary>
        DispatcherTimer messageSimTimer = new DispatcherTimer();
        int updateRate = 500;
        /// <summary>
        /// Shared by every tick. Each message reads the value and then increments it, so the first
        /// message logged gets 0, the next 1, and so on.
        /// </summary>
        int msgCounter = 0;
        private ObservableCollection<MessageLog> messagesIn;


        /// <summary>
        /// Uses the shared model instance, so every parameterless construction drains the same
        /// message queue.
        /// </summary>
        public EngineeringViewModel() : this(TopLevelModel.Instance)
        {

        }

        public EngineeringViewModel(TopLevelModel pMainModel)
        {
            mainModel = pMainModel;
            messagesIn = new ObservableCollection<MessageLog>();
            // The handler is attached before Start, so no tick can fire without it.
            messageSimTimer.Tick += MessageSimTimer_Tick;
            // Polling starts at one second even though the field says 500 ms; the field applies
            // only after UpdateRate is set.
            messageSimTimer.Interval = new TimeSpan(0, 0, 1);
            messageSimTimer.Start();
            i2cPointer = I2CPointer.Instance;

            i2CListSimple = new ObservableCollection<string>();
            i2CListOneParam = new ObservableCollection<string>();
            // The command lists come from public members of the command type by reflection: every
            // public field goes in the plain list, every public static method with one parameter in
            // the other.
            Type I2cType = typeof(I2CWrapper.I2cCommandRF6000);
            FieldInfo[] fInfo = I2cType.GetFields();
            foreach (FieldInfo f in fInfo)
            {
                I2CListSimple.Add(f.Name);
            }
            MethodInfo[] methInfo = I2cType.GetMethods(BindingFlags.Public | BindingFlags.Static);

            foreach (MethodInfo m in methInfo)
            {
                if (m != null)
                {
                    ParameterInfo[] pInfo = m.GetParameters();
                    try
                    {

                        // Only methods taking exactly one parameter are listed, because
                        // SendOneParamExecute always passes a single argument. Methods with zero
                        // or two parameters never appear.
                        if (pInfo.Length == 1)
                        {
                            I2CListOneParam.Add(m.Name);
                        }
                    }
                    catch (Exception)
                    {
                        
                    }


                }
            }
        }

        /// <summary>
        /// This and DebugDisplay pass straight through to the model and raise no notification here,
        /// so a change made elsewhere in the model is not pushed to the view.
        /// </summary>
        public bool IgnoreIdleStatusUpdate
        {
            get { return mainModel.IgnoreIdleStatusUpdate; }
            set { mainModel.IgnoreIdleStatusUpdate = value; }
        }

        public bool DebugDisplay
        {
            get { return mainModel.DebugDisplay; }
            set { mainModel.DebugDisplay = value; }
        }

        public ObservableCollection<MessageLog> MessagesIn
        {
            get { return messagesIn; }
            set { messagesIn = value;
                RaisePropertyChanged("MessagesIn");
            }
        }

        /// <summary>
        /// Value is milliseconds; the timer restarts so the new interval counts from now.
        /// </summary>
        public int UpdateRate
        {
            get { return updateRate; }
            set { updateRate = value; 
                messageSimTimer.Stop();
                // A value of 250 gives a 250 ms interval. A negative value makes the Interval
                // assignment throw after Stop, which leaves polling stopped.
                messageSimTimer.Interval = new TimeSpan(0, 0, 0, 0, updateRate);
                messageSimTimer.Start();
                RaisePropertyChanged("UpdateRate");
            }
        }


        private string sendRaw;
        public string SendRaw
        {
            get { return sendRaw; }
            set { sendRaw = value; }
        }

        /// <summary>
        /// Trims to the newest 10 before draining the queue, so the list can exceed 10 until the
        /// next tick.
        /// </summary>
        void MessageSimTimer_Tick(object sender, EventArgs e)
        {
            // With 13 entries, k runs 13, 12, 11 and removes indices 12, 11, 10, leaving the 10
            // newest at the front. With 10 or fewer entries the loop does not run.
            for (int k = messagesIn.Count; k > 10; k--)
            {
                messagesIn.RemoveAt(k - 1);
            }
            // Takes everything queued since the last tick and stops as soon as TryDequeue reports
            // the queue empty.
            while (mainModel.Rf6.MessagesInDebug.TryDequeue(out string msg))
            {
                MessageLog ml = new MessageLog() { Message = msg, Timestamp = DateTime.Now, MsgCount = msgCounter++ };
                // Newest first; the counter keeps rising across clears.
                messagesIn.Insert(0, ml);
            }
            // Raised on every tick, whether or not any message arrived.
            RaisePropertyChanged("MessagesIn");

        }

        public DalrotroHardwareType OverrideHwType
        {
            get { return mainModel.OverrideHwType; }
            set
            {
                // Connects the dock again; a failure is shown as the sends show theirs.
                try
                {
                    mainModel.OverrideHwType = value;
                }
                catch (Exception e)
                {
                    SendFormatted = e.Message;
                }
                RaisePropertyChanged("OverrideHwType");
            }
        }

        public void SendMsgExecute()
        {
            // The raw text is shown before sending and is replaced by the exception message if
            // TxString throws.
            SendFormatted = SendRaw;
            try
            {
                mainModel.Rf6.TxString(SendRaw);
            }
            catch (Exception e)
            {
                SendFormatted = e.Message;
            }
        }

        bool CanSendMsgExecute()
        {
            return true;
        }

        /// <summary>
        /// A new command object is built on each read of this property, and every command getter
        /// below does the same.
        /// </summary>
        public ICommand SendMsg
        {
            get
            {
                return new RelayCommand(SendMsgExecute, CanSendMsgExecute);
            }
        }

        /// <summary>
        /// The single output line for all send commands, holding either the command just sent or
        /// the last error message.
        /// </summary>
        private string sendFormatted;
        public string SendFormatted
        {
            get { return sendFormatted; }
            set 
            { 
                sendFormatted = value;
                RaisePropertyChanged("SendFormatted");
            }
        }

        public void SendSimpleExecute()
        {
            string value = SelectedI2CSimple;
            // Reads a static field by the selected name; the CanExecute check keeps the name
            // non-null.
            FieldInfo info = typeof(I2CWrapper.I2cCommandRF6000).GetField(value);
            // Static fields are read with a null target, and the value's ToString result is
            // exactly what gets transmitted.
            string ret = info.GetValue(null).ToString();
            SendFormatted = ret;
            try
            {
                mainModel.Rf6.TxString(ret);
            }
            catch (Exception e)
            {
                SendFormatted = e.Message;
            }
        }

        bool CanSendSimpleExecute()
        {
            return SelectedI2CSimple != null;
        }

        public ICommand SendSimple
        {
            get
            {
                return new RelayCommand(SendSimpleExecute, CanSendSimpleExecute);
            }
        }

        private ObservableCollection<string> i2CListSimple;

        public ObservableCollection<string> I2CListSimple
        {
            get { return i2CListSimple; }
            set { i2CListSimple = value; }
        }


        private string selectedI2COneParam;

        public string SelectedI2COneParam
        {
            get { return selectedI2COneParam; }
            set { selectedI2COneParam = value; }
        }


        private string selectedI2CSimple;

        public string SelectedI2CSimple
        {
            get { return selectedI2CSimple; }
            set { selectedI2CSimple = value; }
        }

        private ObservableCollection<string> i2CListOneParam;

        public ObservableCollection<string> I2CListOneParam
        {
            get { return i2CListOneParam; }
            set { i2CListOneParam = value; }
        }

        public void ClearHistoryExecute()
        {
            MessagesIn.Clear();
        }

        bool CanClearHistoryExecute()
        {
            return true;
        }

        public ICommand ClearHistory
        {
            get
            {
                return new RelayCommand(ClearHistoryExecute, CanClearHistoryExecute);
            }
        }

        private string oneParam;

        public string OneParam
        {
            get { return oneParam; }
            set { oneParam = value; }
        }

        public void SendOneParamExecute()
        {
            string selected = SelectedI2COneParam;

            // The method is looked up only by name. OneParam, possibly null, is passed as its one
            // argument.
            MethodInfo info = typeof(I2CWrapper.I2cCommandRF6000).GetMethod(selected);
            object[] parameters = { OneParam };

            try
            {
                // Invoke wraps an exception thrown inside the command method in a
                // TargetInvocationException, so the shown message is that wrapper's. A null return
                // fails at ToString and is reported the same way.
                string ret = info.Invoke(null, parameters).ToString();
                SendFormatted = ret;
                mainModel.Rf6.TxString(ret);
            }
            catch (Exception e)
            {
                SendFormatted = e.Message;
            }
        }

        bool CanSendOneParamExecute()
        {
            return SelectedI2COneParam != null;
        }

        public ICommand SendOneParam
        {
            get
            {
                return new RelayCommand(SendOneParamExecute, CanSendOneParamExecute);
            }
        }





        /// <summary>
        /// The serial number parts as typed: YY and WW supply two digits each, XXXX supplies four.
        /// With the defaults, WW 1 becomes the digits 0 and 1, written as 30,31.
        /// </summary>
        int yy= 18;

        public int YY
        {
            get { return yy; }
            set { yy = value; }
        }
        int ww = 1;

        public int WW
        {
            get { return ww; }
            set { ww = value; }
        }


        int xxxx = 1234;

        public int XXXX
        {
            get { return xxxx; }
            set { xxxx = value; }
        }




        /// <summary>
        /// Each digit becomes its ASCII code (digit plus 48) and is written as two hex characters.
        /// YY 18 becomes 31,38; XXXX 1234 becomes 31,32,33,34. Values outside 0 to 99 or 0 to 9999
        /// yield non-digit characters.
        /// </summary>
        public void SendSerialNumberExecute()
        {
            byte yy0 = (byte)(((YY / 10) + 48));
            byte yy1 = (byte)(((YY / 1 % 10) + 48));
            byte ww0 = (byte)(((WW / 10) + 48));
            byte ww1 = (byte)(((WW / 1 % 10) + 48));
            byte xxxx0 = (byte)(((XXXX / 1000) + 48));
            byte xxxx1 = (byte)(((XXXX / 100 % 10) + 48));
            byte xxxx2 = (byte)(((XXXX / 10 % 10) + 48));
            byte xxxx3 = (byte)(((XXXX / 1 % 10) + 48));

            string hardware = "";
            // Appends a hardware option pair chosen by the RF3000 flag.
            if (IsRF3000)
            {
                hardware = "C3,D0";
            }
            else
            {
                hardware = "C4,D0";
            }

            // The argument is ten comma-separated hex bytes: the eight serial digits, then the
            // hardware pair. With the defaults and IsRF3000 false it reads
            // 31,38,30,31,31,32,33,34,C4,D0.
            string ret = I2cCommandRF6000.WriteNewSerialNumberAndHardwareOptions(
                $"{yy0:x2},{yy1:x2},{ww0:x2},{ww1:x2},{xxxx0:x2},{xxxx1:x2},{xxxx2:x2},{xxxx3:x2},{hardware}");

            SendFormatted = ret;
            try
            {
                mainModel.Rf6.TxString(ret);
            }
            catch (Exception e)
            {
                SendFormatted = e.Message;
            }
        }

        private bool isRF3000;

        /// <summary>
        /// Read only when the serial number is sent, so toggling it changes nothing until the next
        /// send.
        /// </summary>
        public bool IsRF3000
        {
            get { return isRF3000; }
            set { isRF3000 = value; }
        }


        bool CanSendSerialNumberExecute()
        {
            return true;
        }

        public ICommand SendSerialNumber
        {
            get
            {
                return new RelayCommand(SendSerialNumberExecute, CanSendSerialNumberExecute);
            }
        }

        public void GenerateReportExecute()
        {
            // Report generation is delegated entirely to IssueManager. Nothing here is shown in
            // SendFormatted.
            IssueManager.ReportIssue();
        }

        bool CanGenerateReportExecute()
        {
            return true;
        }

        public ICommand GenerateReport
        {
            get
            {
                return new RelayCommand(GenerateReportExecute, CanGenerateReportExecute);
            }
        }

        I2CPointer i2cPointer;
    }
}
