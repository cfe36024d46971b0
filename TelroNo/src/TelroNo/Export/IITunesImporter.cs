using TelroNo.Parsers.iTunesDB;

namespace TelroNo.Export
{
    /// <summary>
    /// Takes each file that IPodFileExporter copied, grouped under the active playlist.
    /// </summary>
    public interface IITunesImporter
    {
        bool CanImport { get; }

        void SetActivePlaylist(string playlistName);

        void ImportFile(string filePath, Track iPodTrack);

        void FinishImport();
    }
}
