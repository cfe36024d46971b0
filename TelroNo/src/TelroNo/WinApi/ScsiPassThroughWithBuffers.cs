/*
 * Packs a SCSI pass-through header with fixed-size sense and data buffers into one sequentially
 * marshalled block.
 */
using System.Runtime.InteropServices;

namespace TelroNo.WinApi
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    struct ScsiPassThroughWithBuffers
    {
        public SCSI_PASS_THROUGH spt;
        public uint Filler;      // realign buffers to double word boundary
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] ucSenseBuf;
        /// <summary>
        /// Marshalled inline as 255 bytes, placed right after the 32-byte sense buffer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
        public byte[] ucDataBuf;
    }
}
