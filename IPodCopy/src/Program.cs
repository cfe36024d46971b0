using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TelroNo.Parsers.iTunesDB;

namespace IPodCopy
{
    static class Program
    {
        private const string Usage = "IPodCopy.exe IPOD_FOLDER folder|itunes EXPORT_FOLDER playlists|tracks NAME...";

        /// <summary>
        /// Copies the iPod's playlists or tracks named NAME to a folder or into iTunes.
        /// </summary>
        [STAThread]
        internal static void Main(string[] args)
        {
            if (args.Length < 5)
            {
                MessageBox.Show(Usage, Application.ProductName);
                return;
            }
            TelroNo.IPod iPod = new TelroNo.IPod(args[0]);
            ExportTracks export = new ExportTracks(iPod, args[1] == "itunes" ? ExportTracks.ExportTpyes.ExportToITunes : ExportTracks.ExportTpyes.ExportToFolder);
            export.exportDirectory = args[2];
            List<string> names = args.Skip(4).ToList();
            if (args[3] == "playlists")
            {
                export.setPlaylistToCopy(names.Select(iPod.Playlists.GetPlaylistByName).Where(p => p != null).ToList());
            }
            else
            {
                export.setTrackToCopy(iPod.Playlists.Find(p => p.IsMaster).Tracks.FindAll(t => names.Contains(t.Title)));
            }
            export.doExport();
        }
    }
}
