using System;
using System.Runtime.InteropServices;

namespace I2CWrapper
{
	/// <summary>
	/// One per process: the device name "UsbI2cIo" in unmanaged memory, which
	/// new I2CInterface(IntPtr, byte) hands to DAPI_OpenDeviceInstance. It lives as long as the
	/// process and is never freed.
	/// </summary>
	public sealed class I2CPointer
	{
		private static readonly I2CPointer instance = new I2CPointer();
		private readonly IntPtr pointer;

		private I2CPointer()
		{
			this.pointer = Marshal.StringToHGlobalAnsi("UsbI2cIo");
		}

		public static I2CPointer Instance
		{
			get { return instance; }
		}

		public IntPtr Pointer
		{
			get { return this.pointer; }
		}
	}
}
