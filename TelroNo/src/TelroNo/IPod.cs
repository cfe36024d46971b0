using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using TelroNo.Parsers.iTunesDB;
using TelroNo.WinApi;

namespace TelroNo
{
    /// <summary>
    /// An iPod whose disk is mounted at a folder (a drive root on Windows). While open it holds
    /// iTunes's lock file, so that iTunes leaves the iPod alone.
    /// </summary>
    public class IPod
    {
        private readonly string _root;
        private FileStream _lock;

        public IPod(string root)
        {
            _root = root;
            Playlists = iTunesDBParser.Parse(root);
            _lock = new FileStream(Path.Combine(root, "iPod_Control", "iTunes", "iTunesLock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
        }

        public PlaylistCollection Playlists { get; private set; }

        public void ReleaseLock()
        {
            if (_lock != null)
            {
                _lock.Close();
                _lock = null;
            }
        }

        /// <summary>
        /// Asks Windows to eject the iPod's volume; throws when that fails.
        /// </summary>
        public void Eject()
        {
            string volume = @"\\.\" + Path.GetPathRoot(Path.GetFullPath(_root)).TrimEnd('\\');
            IntPtr device = Kernel32.CreateFile(volume, Kernel32.GENERIC_READ, Kernel32.FILE_SHARE_READ_WRITE, IntPtr.Zero, Kernel32.OPEN_EXISTING, 0, IntPtr.Zero);
            if (device == new IntPtr(-1))
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
            uint returned;
            bool ejected = Kernel32.DeviceIoControl(device, Kernel32.IOCTL_STORAGE_EJECT_MEDIA, IntPtr.Zero, 0, IntPtr.Zero, 0, out returned, IntPtr.Zero);
            int error = Marshal.GetLastWin32Error();
            Kernel32.CloseHandle(device);
            if (!ejected)
            {
                throw new Win32Exception(error);
            }
        }
    }
}
