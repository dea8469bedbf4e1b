using Microsoft.Win32.SafeHandles;
using System.Runtime.ConstrainedExecution;
using System.Security.Permissions;
using System.Net.NetworkInformation;

//++++++++++++++++++++++++++++++++++++++++++++
// The MySafeFileHandle is required to guarantee that the file handle gets closed once
// its references go out of scope. The "ReliabilityContract" helps to prevent premature
// garbage collection of the object before it gets finalized.
//
// code copied from: http://support.microsoft.com/kb/909735/en-us
//++++++++++++++++++++++++++++++++++++++++++++
namespace I2CWrapper
{
	[SecurityPermission(SecurityAction.InheritanceDemand, UnmanagedCode = true),
 SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
	class MySafeFileHandle : SafeHandleZeroOrMinusOneIsInvalid
	{
		private MySafeFileHandle()
			: base(true)
		{
		}

		[ReliabilityContract(Consistency.WillNotCorruptState, Cer.MayFail)]
		protected override bool ReleaseHandle()
		{
			// A false result here reports the release as failed to the runtime.
			return NativeMethods.CloseHandle(base.handle);
		}
	}
}
