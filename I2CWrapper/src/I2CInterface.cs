/*
 * Talks to a docking station over a USB-to-I2C adapter through the clUSBI2C driver calls, and
 * carries many public fields and constants that other code reads and sets. The constructor opens
 * one dock and keeps the driver handle, which TxString, RxString, ReadIoPorts and CloseInstance
 * all use; -1 means the open failed. TxString turns a comma-separated hex string into one I2C
 * write, and displayfunction and textdisplay build such strings for the dock's screen. RxString
 * reads raw bytes into usbbytes, keeps a partial frame across calls through usbtail, and splits
 * out whole 01 … 04 frames. TColor holds an RGB colour and, once TColorx runs, a set of named
 * colours.
 */
using System;
using System.Text;

namespace I2CWrapper
{
	/// <summary>
	/// Plain RGB triple. The cl* fields are further TColor objects that stay null until TColorx is
	/// called, because TColorx is an ordinary method and not a constructor.
	/// </summary>
	public class TColor
	{
		public byte red;
		public byte green;
		public byte blue;

		public TColor clblue;
		public TColor clgreen;
		public TColor cllime;
		public TColor clfuchsia;
		public TColor clteal;
		public TColor clblack;
		public TColor claqua;
		public TColor clmaroon;

//-----------------------------------------------------------------------------
		public void TColorx()
		{
			// Each call replaces all eight colour objects with new ones, so references taken after
			// an earlier call keep the old objects.
			this.clblue = new TColor();
			this.clgreen = new TColor();
			this.cllime = new TColor();
			this.clfuchsia = new TColor();
			this.clteal = new TColor();
			this.clblack = new TColor();
			this.claqua = new TColor();
			this.clmaroon = new TColor();

			this.clblue.red = 0;
			this.clblue.green = 0;
			this.clblue.blue = 255;
			this.clgreen.red = 0;
			this.clgreen.green = 128;
			this.clgreen.blue = 0;
			this.cllime.blue = 0;
			this.cllime.green = 255;
			this.cllime.red = 0;
			this.clfuchsia.blue = 255;
			this.clfuchsia.green = 0;
			this.clfuchsia.red = 255;

			this.clteal.blue = 128;
			this.clteal.green = 128;
			this.clteal.red = 0;
			this.clblack.blue = 0;
			this.clblack.green = 0;
			this.clblack.red = 0;
			this.claqua.blue = 255;
			this.claqua.green = 255;
			this.claqua.red = 0;
			this.clmaroon.blue = 0;
			this.clmaroon.green = 0;
			this.clmaroon.red = 128;
		}
	}

	public partial class I2CInterface
	{
		/// <summary>
		/// Every frame sent or received starts with START_BYTE and ends with END_BYTE. RxString
		/// finds frame boundaries from these two values and from the count byte that follows
		/// START_BYTE.
		/// </summary>
		public const byte START_BYTE = 0x01;
		public const byte END_BYTE = 0x04;

		public bool CancelAllWork;

		/// <summary>
		/// READ_BUFFER_SIZE caps one I2C transfer: TxString refuses more bytes and RxString asks
		/// for this many. MSG_ALIGN_BUF_SIZE sizes sortpacketbuffer and the span that sortpacket
		/// scans.
		/// </summary>
		public const int READ_BUFFER_SIZE = 64;
		public const int MSG_ALIGN_BUF_SIZE  = 256;

		//declarations 
		// plot constants
		const int plotsize = 60000;
		const int maxtrace = 8;
		const int sty = 20;
		const int totalchildwindows = 3;
		const int maxuptime = 22000;
		const int sparedata = 4999;
		const float actionlimit = 2.5f;
		const int crecrange = 5;
		const int exposurelimit = 5;                 // in minutes
		/// <summary>
		/// Static, so consecutive TxString failures are counted across every dock's instance, and a
		/// success on any dock resets the count to 0.
		/// </summary>
		public static int TxString_Errors = 0;
		const int TxString_MaxErrors = 10;
		const int responsedelay = 50;                // in mSec
		const int childwidth = 420;
		const int childheight = 208;
		const int minbattery = 32768;	//Minimum battery voltage 32768mV
		
		const string softdate = "12th May 2009";
		const string harmonycaption = "HAVSDOCK Software Version 1.74 ";

		/// <summary>
		/// I2C device address put into every transfer built by TxString and RxString.
		/// </summary>
		const int slaveaddress = 0x9a;

		// common constants colors: constant[0];..; constant[7] are colours 
		// also colour[0]; ..; colour[7] are used by user defined  
		public static TColor clblue;
		public static TColor clgreen;
		public static TColor cllime;
		public static TColor clfuchsia;
		public static TColor clteal;
		public static TColor clblack;
		public static TColor claqua;
		public static TColor clmaroon;

		const int I2C_TRANS_NOADR = 0;
		const int I2C_TRANS_8ADR = 1;
		const int I2C_TRANS_16ADR = 2;
		const long MaxTicks = 39045157L;
		const int secsperday = 86400;

		private int[] tlong = new int[12];

		public byte[] bytedata = new byte[256];

		public bool TxStringflag = true;

		public string[] montho = new string[]
			{
				"Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec"
			};

		public byte onceport;
		public byte maxtrack;
		public byte archcount;
		public byte timedock;
		public byte currentdock;

		public TColor[] tracecolor = new TColor[]
		                             {
		                             	clblue, clgreen, cllime, clfuchsia, clteal
		                             	, clblack, claqua, clmaroon
		                             };

		/// <summary>
		/// usbtail counts the bytes that RxString has buffered at the front of usbbytes (0 to 255),
		/// and sortpacket also reads it. Within this class, usbhead is the read position used only
		/// by sortpacket.
		/// </summary>
		private int usbtail;
		private int usbhead;
		public bool wrapflag;
		public bool adminflag;
		public bool flip;
		public bool firstline;
		public bool zooming;
		public bool scanning;
		public bool testmode;
		public bool drawing;
		public bool pflag;
		public bool presskey;
		public bool archmode;
		public bool dataflag;
		public bool emptyflag;
		public bool connmade;
		public bool statsflag;
		public volatile bool started;
		public long setdata;
		public long oldxpos;       // mSec
		public long location;
		public long oldscanx;
		public long sizzo;
		public long ystart;
		public long xpos;          // mSec
		public long interval;      // mSec
		public long firstx;
		public long firsty;
		/// <summary>
		/// Receive buffer for RxString. Bytes beyond its 255 slots are dropped until frames are
		/// taken out.
		/// </summary>
		private byte[] usbbytes = new byte[0xff];
		public long oldx;
		public long oldy;
		public long linepos;
		public long fsize;
		public long xsize;
		public long imargin;
		public long printx;
		public long printy;
		private Tarchtrace[] archdata = new Tarchtrace[0x8];
		private float[] cdvresult = new float[0x16e];
		// end of plot common variable declarations 

		public long[] power = new long[]
		                      {
		                      	0x1, 0x2, 0x4, 0x8, 0x10, 0x20, 0x40, 0x80
		                      	, 0x100, 0x200, 0x400, 0x800, 0x1000, 0x2000, 0x4000, 0x8000
		                      	, 0x10000, 0x20000, 0x40000, 0x80000
		                      };

		private float[,] mpost = new float[8, 21];
		private float[] slot = new float[21];
		private byte[,] errorcode = new byte[1, 6];
		/// <summary>
		/// Driver handle from DAPI_OpenDeviceInstance; -1 when the open failed.
		/// </summary>
		private int handle;
		private Ti2ctrans tinfo;
		public long etherhead;
		public long ethertail;
		public long LineSpace;
		public long usercount;
		public long userpoynter;
		public long tablecounter;
		public DateTime calibdate;
		public DateTime keypressedtime;
		public const int activationdelaymsec = 14000;

		public byte numberofdockingstations;
		public const int maxnumberdockingstationsperpc = 4;

		public double ghsevalue;
		public double gcdvvalue;

		public bool userhsetodaydate; // this is turned ON if the ARU calculates a 12 hour hse value by dates and OFF 
		// if calculation is by sensor day time after the request date and time is sent to the ARU.
		public bool roadsterunit;
		public const int keydelpresstoshutdownno = 3;
		public int adminformctr;
		public bool userpwdflag;
		public bool adminpwdflag;
		public bool systempwdflag;
		public string gusername;
		public static System.Collections.Generic.IEnumerable<T> SequenceByExample<T>(T t)
		{
			return null;
		}
		public bool fourpinswitch;
		public static ulong cfctr;
		public int test1ctr;
		public int test2ctr;
		public int test3ctr;
		public int test4ctr;
		public int byte63ctr;
		public long bufferdumpcount;
		public int rxbytestartpos;
		public bool fastreturn;
		public int stringiderrno;
		public bool rqplistflag;
		public bool c3foundflag;
		public bool serialfoundflag;
		public bool dositestshowform;
		public bool dositestkeypadform;
		public bool usermenuwindow;
		public System.Collections.Generic.IEnumerable<string> strCSV;

		public const int trimbackuphavsinidirectoriesno = 30;

		public bool redisplayHSE;
		/// <summary>
		/// Output of sortpacket: the bytes copied from the start position onward, zero-filled up to
		/// 256.
		/// </summary>
		public byte[] sortpacketbuffer = new byte[MSG_ALIGN_BUF_SIZE];
		public bool RXsortpacketrun = true;
		public bool bufferdumpswitch = true;
		public byte dockingstationtoopen;

		public string maxoverloadlevel = "180";
		public bool initialiseuserdefaultsfirstrun = true;
		public System.Collections.Generic.List<UserHSE> userhsedetail = new System.Collections.Generic.List<UserHSE>();
		public System.Collections.Generic.List<UserHSE> userhsefile = new System.Collections.Generic.List<UserHSE>();
		public System.Collections.Generic.List<UserHSE> syncdiruserhsedetail = new System.Collections.Generic.List<UserHSE>();
		public System.Collections.Generic.List<UserHSE> syncdiruserhsefile = new System.Collections.Generic.List<UserHSE>();
		public bool deactivateuserrun = true;
		public DateTime demonstrationstartdatetime = DateTime.Now;
		public int displaystopupdatemaxtime = 45;
		public DateTime displaystopupdatetime = DateTime.Now;
		public dosiserialidvalues[] dosiserialidvalue = new dosiserialidvalues[100];
		public string[] dosinumberlist = new string[1000];
		public bool userinifilechanged = true;
		public string[] lastserialno = new string[6];

		/// <summary>
		/// Only code inside this class can create an instance without opening a dock.
		/// </summary>
		private I2CInterface()
		{
		}

		public I2CInterface(IntPtr Sdevinstptr, byte dockingstationtoopen)
		{
			this.dockingstationtoopen = dockingstationtoopen;
			// dockingstationtoopen picks which connected device to open. GetDeviceInfo runs only
			// when the driver returned a handle other than -1.
			this.handle = clUSBI2C.DAPI_OpenDeviceInstance(Sdevinstptr, dockingstationtoopen);
			if (this.handle != -1)
			{
				this.GetDeviceInfo(Sdevinstptr);
			}
		}

		/// <summary>
		/// Returns false with identifier 0 when the dock is not open or the port configuration or
		/// read call fails.
		/// </summary>
		public unsafe bool ReadIoPorts(out ulong identifier)
		{
			identifier = 0;
			if (this.handle == -1)
			{
				return false;
			}
			// Port configuration must succeed before the read is tried; if it fails, false is
			// returned and identifier stays 0.
			bool retval = clUSBI2C.DAPI_ConfigIoPorts(this.handle, 0xfffff);
			if (retval)
			{
				// The driver writes into unmanaged memory. The first 8 of the 9 allocated bytes
				// are read back as one long, which needs a pointer and therefore the unsafe
				// context.
				IntPtr p = System.Runtime.InteropServices.Marshal.AllocHGlobal(9);
				retval = clUSBI2C.DAPI_ReadIoPorts(this.handle, p);
				// Masking with 0xfc keeps only bits 2 to 7 of the lowest byte, so a raw low byte
				// of 0xFF gives 252 and anything in the higher bytes is dropped.
				if (retval)
					identifier = (ulong)(*(long*)p.ToPointer() & 0xfcL);
				// Freed whether or not the read succeeded.
				System.Runtime.InteropServices.Marshal.FreeHGlobal(p);
			}
			return retval;
		}

		public void GetDeviceInfo(IntPtr Sdevinstptr)
		{
			LPDEVINFOGDI deviceInfo = default(LPDEVINFOGDI);
			clUSBI2C.DAPI_GetDeviceInfo("", ref deviceInfo);
		}

		/// <summary>
		/// Same device count as I2cInterface.NumberOfDocks, but without its handling of
		/// DllNotFoundException.
		/// </summary>
		public int GetNumberConnected()
		{
			return clUSBI2C.DAPI_GetDeviceCount("UsbI2cIo");
		}

//-----------------------------------------------------------------------------
// copy the buffer downs to the position of the first header character (0x01)
		private void sortpacket(ref byte[] tabyte)
		{
			ulong[] temparray = new ulong[8];
			connmade = true;
			currentdock = 0;
			int StartIdx = 0;
			int i;
			int j;
			int readctr = 0;
			int tailcount = 0;
			rxbytestartpos = 0;
			bool exitloop = true;
			bool exitloop2 = false;
			int lastpointer = 0;
			bool endofbuffer;
			// lastpointer ends as the index of the last nonzero byte among the first 256, so
			// tabyte must hold at least MSG_ALIGN_BUF_SIZE bytes.
			for (int XYZ = 0; XYZ < MSG_ALIGN_BUF_SIZE; XYZ++)
			{
				if (tabyte[XYZ] > 0)
					lastpointer = XYZ;
			}
			endofbuffer = false;
			while (StartIdx < tabyte.Length && exitloop2 == false)
			{
				StartIdx = usbhead;
				if (usbtail > tabyte.Length) break;
				// With usbhead at 0, the copy starts at index 0 without looking for a start byte.
				// Otherwise usbhead is moved forward to the next START_BYTE.
				if (usbhead > 0)
				{
					if (tabyte[usbhead] != START_BYTE)
					{
						int stopbyte2 = usbhead;
						if (stopbyte2 < tabyte.Length)
						{
							while (tabyte[stopbyte2] != START_BYTE && stopbyte2 + 1 < tabyte.Length)
							{
								stopbyte2++;
							}
							if (stopbyte2 + 1 >= tabyte.Length)
								endofbuffer = true;
						}
						else
						{
							endofbuffer = true;
						}

						// No start byte before the end: the output is cleared and the loop ends,
						// leaving usbhead where it was.
						if (endofbuffer)
						{
							for (int zeroit = 0; zeroit < MSG_ALIGN_BUF_SIZE; zeroit++)
							{
								sortpacketbuffer[zeroit] = 0;
							}
							break;
						}
						usbhead = stopbyte2;
						StartIdx = usbhead;
					}
					else
					{
						// When usbhead is already on a START_BYTE, the copy begins at it.
						StartIdx = usbhead;
					}
				}
				int nonzeroctr = 0;
				j = 0;
				// Copies everything from StartIdx into sortpacketbuffer from index 0 and
				// zero-fills the rest, so a frame found at StartIdx lands at index 0.
				for (i = StartIdx; i < tabyte.Length; i++)
				{
					if (tabyte[i] > 0) nonzeroctr++;
					sortpacketbuffer[j] = tabyte[i];
					j++;
				}
				for (int zeroit = j; zeroit < MSG_ALIGN_BUF_SIZE; zeroit++)
				{
					sortpacketbuffer[zeroit] = 0;
				}
				// An all-zero tail leaves nothing to sort.
				if (nonzeroctr == 0) break;
				// Once readctr passes READ_BUFFER_SIZE (after 65 passes), or usbhead is at or past
				// the last nonzero byte, the output is cleared and the loop stops, since exitloop
				// is true here.
				if (readctr > READ_BUFFER_SIZE || usbhead >= lastpointer)
				{
					int hold4 = 0;
					for (int zeroit = 0; zeroit < MSG_ALIGN_BUF_SIZE; zeroit++)
					{
						sortpacketbuffer[zeroit] = 0;
					}

					if (exitloop == true)
					{
						break;
					}
					else
					{
						for (int tt = tailcount; tt < MSG_ALIGN_BUF_SIZE; tt++)
						{
							sortpacketbuffer[hold4] = tabyte[tt];
							hold4++;
						}
						break;
					}
				}
				else
				{
					exitloop = true;
					try
					{
						// The byte after the start byte is the frame's count. If the count reaches
						// past the last nonzero byte, the frame is incomplete. For example, a
						// start byte at usbhead 0 with count 8 and nonzero data only up to index 5
						// gives rxbytestartpos 6, the next free slot, and ends the loop with
						// tabyte kept.
						byte tabytecmdlength = tabyte[StartIdx + 1];
						int stopbyte = tabyte.Length - 1;
						while (stopbyte > 0 && tabyte[stopbyte] == 0)
							stopbyte--;
						if (tabytecmdlength + usbhead > stopbyte)
						{
							rxbytestartpos = stopbyte + 1;
							Console.Write("rxbytestartpos = " + rxbytestartpos.ToString()
							              + " bufferdumpcount = " + bufferdumpcount.ToString()
							              + " tabytecmdlength = " + tabytecmdlength.ToString()
							              + " usbhead = " + usbhead.ToString());

							if (rxbytestartpos < 0) rxbytestartpos = 0;
							if (rxbytestartpos >= tabyte.Length) rxbytestartpos = 0;
							exitloop2 = true;
						}
						// rxbytestartpos goes back to 0 when the promised frame could not fit
						// after it in tabyte.
						if (rxbytestartpos > 0)
						{
							if (rxbytestartpos + tabyte[StartIdx + 1] > tabyte.Length)
							{
								exitloop2 = true;
								rxbytestartpos = 0;
							}
						}
						if (exitloop2 == false)
						{
							byte temporary = tabyte[(StartIdx + 3)];

						}
					}
					catch (Exception ex)
					{
						throw ex;
					}
				}
				readctr++;
			}

			// Unless a partial frame is pending, the input is wiped and usbhead moved to its end,
			// marking it all as consumed.
			if (!exitloop2)
			{
				for (int tt = 0; tt < tabyte.Length; tt++)
				{
					tabyte[tt] = 0;
				}
				usbhead = tabyte.Length;
			}
		}

		/// <summary>
		/// Blocks the calling thread for ticks milliseconds.
		/// </summary>
		public void delayactivationticks(int ticks, bool process)
		{
			int divider = 1;
			System.Threading.Thread.Sleep(ticks * divider);
		}

		public void displayfunction(byte which, byte pmeter)
		{
			string crude = "";
			// Each case sends a fixed 6-byte frame with command byte 93, the same layout as
			// I2cCommand.ClearHAVDocScreen; case 3 sends two frames in turn.
			switch (which)
			{
				case 1:
					crude = "01,04,93,00,00,04";
					break;
				case 2:
					// pmeter goes in as two hex digits, e.g. 0x3C gives "01,04,93,01,3C,04".
					crude = pmeter.ToString("X2");
					crude = "01,04,93,01," + crude + ",04";
					break;
				case 3:
					crude = "01,04,93,00,00,04";
					TxString(crude);
					crude = "01,04,93,02,00,04";
					break;
				case 4:
					crude = "01,04,93,03,00,04";
					break;
			}
			TxString(crude);
		}

		public void textdisplay(byte line, byte offset, byte style, string crude)
		{
			string hmm;
			string x;
			string y;
			string content = crude;
			x = "";
			// The text is cut or space-padded to the 21 characters the frame carries. A string of
			// exactly 21 characters gets one extra space here, but only the first 21 bytes are
			// sent.
			if (content.Length > 21)
			{
				content = content.Substring(0, 21);
			}
			else
			{
				do
				{
					content = content + " ";
				}
				while (content.Length < 21);
			}
			string xx;
			byte j;
			// ASCII encoding replaces characters outside ASCII with '?' (0x3F).
			byte[] dude = Encoding.ASCII.GetBytes(content);
			hmm = "";
			for (j = 0; j < 21; j++)
			{
				// Each byte becomes two uppercase hex digits and a comma, e.g. 'H' gives "48,".
				xx = Convert.ToString(dude[j], 16).ToUpper();
				if (xx.Length == 1)
				{
					xx = "0" + xx;
				}
				hmm = hmm + xx + ",";
			}
			// line and style are written in decimal after a leading 0, so they form one two-digit
			// byte only for values 0 to 9. offset is written in hex and padded to two digits.
			y = "0" + Convert.ToString(line);
			x = Convert.ToString(offset, 16).ToUpper();
			if (x.Length == 1)
			{
				x = "0" + x;
			}
			string z;
			z = "0" + Convert.ToString(style);
			content = "01,1B,90," + y + "," + x + "," + z + "," + hmm + "00,04";
			TxString(content);
		}

		/// <summary>
		/// Sends one command string of comma-separated hex bytes, e.g. "01,03,20,00,04", to the
		/// dock. A string that does not parse, does not fit one transfer or is not written whole
		/// sends nothing more and throws; after TxString_MaxErrors failures in a row the exception
		/// is the fatal one.
		/// </summary>
		public unsafe void TxString(string rope)
		{
			Ti2ctrans trans = new Ti2ctrans();
			trans.transtype = I2C_TRANS_NOADR;
			trans.slvdevaddr = slaveaddress;
			try
			{
				// Each part is parsed as one hex byte. A part that is not hex, or exceeds FF,
				// throws inside the try and counts as a failure.
				string[] parts = rope.Split(',');
				byte[] frame = new byte[parts.Length];
				int count = 0;
				foreach (string part in parts)
				{
					// A trailing comma, as ByteArrayToFormattedString writes, leaves an empty part.
					if (part.Trim().Length > 0)
					{
						frame[count++] = Convert.ToByte(part.Trim(), 16);
					}
				}
				// The size check runs after parsing, so an overlong string is rejected before
				// anything is written.
				if (count > READ_BUFFER_SIZE)
				{
					throw new ArgumentException("More than " + READ_BUFFER_SIZE + " bytes in one transfer");
				}
				for (int i = 0; i < count; i++)
				{
					trans.data[i] = frame[i];
				}
				trans.wcount = (ushort)count;
				int written = clUSBI2C.DAPI_WriteI2c(this.handle, ref trans);
				// DAPI_WriteI2c returns the number of bytes written, and anything short of count
				// is a failure.
				if (written != count)
				{
					throw new DalrotroException("Dock " + this.dockingstationtoopen + " wrote " + written + " of " + count + " bytes");
				}
				// A full write clears the shared failure streak.
				TxString_Errors = 0;
			}
			catch (Exception ex)
			{
				// Every failure raises the counter, including the ArgumentException and
				// DalrotroException thrown above. Failures 1 to 10 in a row throw
				// DalrotroTransmitException; the eleventh and later throw
				// DalrotroTransmitFatalException until a write succeeds. Each carries the original
				// as its inner exception.
				TxString_Errors++;
				if (TxString_Errors > TxString_MaxErrors)
				{
					throw new DalrotroTransmitFatalException("TxString failed " + TxString_Errors + " times: " + rope, ex);
				}
				throw new DalrotroTransmitException("TxString failed: " + rope, ex);
			}
		}

		/// <summary>
		/// Reads up to READ_BUFFER_SIZE bytes from the dock and returns each complete frame (01,
		/// count byte L, L-1 bytes, 04 at index L+1) as its own array. Bytes that start no frame,
		/// such as zero fill, are skipped; a frame not yet whole waits in usbbytes for the next
		/// read. Returns true when at least one frame came.
		/// </summary>
		public unsafe bool RxString(out System.Collections.Generic.List<byte[]> frames)
		{
			frames = new System.Collections.Generic.List<byte[]>();
			Ti2ctrans trans = new Ti2ctrans();
			trans.transtype = I2C_TRANS_NOADR;
			trans.slvdevaddr = slaveaddress;
			// Asks the driver for up to READ_BUFFER_SIZE bytes; the return value is how many came.
			trans.wcount = READ_BUFFER_SIZE;
			int read = clUSBI2C.DAPI_ReadI2c(this.handle, ref trans);
			// New bytes go after any partial frame kept from the last call. Once usbbytes is full
			// the rest of this read is dropped, and a negative return adds nothing.
			for (int i = 0; i < read && usbtail < usbbytes.Length; i++)
			{
				usbbytes[usbtail++] = trans.data[i];
			}
			int head = 0;
			while (head < usbtail)
			{
				if (usbbytes[head] != START_BYTE)
				{
					head++;
					continue;
				}
				// A start byte with no count byte yet waits for more data.
				if (head + 1 >= usbtail)
				{
					break;
				}
				// stop is where END_BYTE must sit: for "01,02,00,04" at head 0, the count 2 gives
				// stop 3.
				int stop = head + usbbytes[head + 1] + 1;
				if (stop >= usbtail)
				{
					// Wait for the rest, unless the count byte promises more than usbbytes holds.
					if (stop - head < usbbytes.Length)
					{
						break;
					}
					// A count of 254 or more makes stop - head at least 255, more than usbbytes
					// can hold, so that start byte is skipped.
					head++;
				}
				else if (usbbytes[stop] == END_BYTE)
				{
					// The frame keeps its start and end bytes, and scanning resumes after the end
					// byte.
					byte[] frame = new byte[stop - head + 1];
					Array.Copy(usbbytes, head, frame, 0, frame.Length);
					frames.Add(frame);
					head = stop + 1;
				}
				else
				{
					// A wrong end byte drops only the start byte, so a START_BYTE inside the
					// rejected span can still begin a frame.
					head++;
				}
			}
			// Bytes before head are discarded and the rest moves to the front. With usbtail 10 and
			// head 8, bytes 8 and 9 become 0 and 1 and usbtail becomes 2.
			Array.Copy(usbbytes, head, usbbytes, 0, usbtail - head);
			usbtail -= head;
			return frames.Count > 0;
		}

		public void CloseInstance()
		{
			clUSBI2C.DAPI_CloseDeviceInstance(this.handle);
		}

	    /// <summary>
	    /// Built once when the class's static fields initialize: a HAVS_Reports folder under the
	    /// user's Personal (My Documents) folder.
	    /// </summary>
	    public static string havsmydocumentuserpath =System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + System.IO.Path.DirectorySeparatorChar + "HAVS_Reports";
		public static bool processfirstrunflag = true;

		public static string i2csoftwareversion = "Version 1b PC";
		public static bool usersinifileinuse = false;

		public static int plotmenudisplay = 0;

		public static bool RXbufferswitch = false;

		public static bool keytestmenu = false;

		public static bool adminplotmenuopenflag = false;
		public static int adminplotmenuopennumber = 0;
		public static bool userplotmenuopenflag = false;
		public static bool adminpathflag = false;
		public static string machinename = System.Environment.MachineName;
	}
}
