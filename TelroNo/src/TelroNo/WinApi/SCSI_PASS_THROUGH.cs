using System;
using System.Runtime.InteropServices;

namespace TelroNo.WinApi
{
    /// <summary>
    /// The Windows SCSI_PASS_THROUGH header of IOCTL_SCSI_PASS_THROUGH.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct SCSI_PASS_THROUGH
    {
        public ushort Length;
        public byte ScsiStatus;
        public byte PathId;
        public byte TargetId;
        public byte Lun;
        public byte CdbLength;
        public byte SenseInfoLength;
        public byte DataIn;
        public uint DataTransferLength;
        public uint TimeOutValue;
        public UIntPtr DataBufferOffset;
        public uint SenseInfoOffset;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] Cdb;
    }
}
