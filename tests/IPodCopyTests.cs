using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IPodCopy;
using Xunit;

namespace Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so every test gets its own iPod copy
        /// and target folder.
        /// </summary>
        private readonly string _iPod = StubIPod.Copy();
        private readonly string _target = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly List<string> _boxes = new List<string>();

        /// <summary>
        /// Starts the program with args, closing each message box (its text goes to _boxes) and
        /// handing the progress dialog once to onProgress. Returns what iTunes was told.
        /// </summary>
        private string[] Run(Action<Form> onProgress, params string[] args)
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            // A Windows Forms timer ticks on the UI thread, so it keeps firing while Main is
            // blocked in a message box or the progress dialog.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                // Take a snapshot first, because closing a form changes Application.OpenForms
                // during the loop.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!(form is ProgressForm))
                    {
                        // Any form other than the progress dialog is treated as a message box, and
                        // its text is read from the non-public msgbox_text field.
                        _boxes.Add((string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form));
                        form.Close();
                    }
                    else if (onProgress != null)
                    {
                        // Clear the handler before calling it, so a tick that arrives while it
                        // runs does not call it again.
                        Action<Form> once = onProgress;
                        onProgress = null;
                        once(form);
                    }
                }
            };
            timer.Start();
            Program.Main(args);
            timer.Dispose();
            Console.SetOut(console);
            // Only the lines Main wrote to the console are returned, split per line with blank
            // lines dropped.
            return output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        }

        [Fact]
        public void CopiesPlaylistsToAFolder()
        {
            // A playlist name that matches nothing creates no folder and shows no message box.
            Run(null, StubIPod.Copy(), "folder", _target, "playlists", "Nothing");
            Assert.False(Directory.Exists(_target));
            Assert.Empty(_boxes);

            Run(null, _iPod, "folder", _target, "playlists", "Road Trip", "Test iPod");

            // There are two different tracks titled Morning, so the second one gets " (2)" instead
            // of overwriting the first.
            Assert.Equal("audio 102\n", File.ReadAllText(Path.Combine(_target, "The Testers", "First Light - Morning (2).mp3")));
            Assert.Equal(new[] { "3 tracks copied, 0 skipped, 1 failed." }, _boxes);
        }

        [Fact]
        public void CopiesTracksToAFolder()
        {
            Run(null, _iPod, "folder", _target, "tracks", "Yes/No");

            // The "/" in the title "Yes/No" becomes "_" in the file name.
            Assert.Equal("audio 103\n", File.ReadAllText(Path.Combine(_target, "Solo", "Singles - Yes_No.m4a")));
            Assert.Equal(new[] { "1 tracks copied, 0 skipped, 0 failed." }, _boxes);
        }

        [Fact]
        public void CopiesIntoITunes()
        {
            string[] told = Run(null, _iPod, "itunes", _target, "playlists", "Road Trip");

            string yesNo = Path.Combine(_target, "Solo", "Singles - Yes_No.m4a");
            string morning = Path.Combine(_target, "The Testers", "First Light - Morning.mp3");
            // Yes/No has 5 stars on the iPod and is sent to iTunes as rating 100.
            Assert.Equal(new[]
            {
                "file added: " + yesNo, "rating set: " + yesNo + ": 100", "play count set: " + yesNo + ": 7",
                "playlist created: Road Trip", "added to playlist Road Trip: " + yesNo,
                "file added: " + morning, "rating set: " + morning + ": 80", "play count set: " + morning + ": 3",
                "added to playlist Road Trip: " + morning
            }, told.Select(line => line.Substring("iTunes: ".Length)));
            Assert.Equal(4, _boxes.Count);
            Assert.Equal("2 tracks copied, 0 skipped, 1 failed.", _boxes[3]);
            // Opening with FileShare.None throws if iTunesLock is still held, so this checks that
            // the run released it.
            new FileStream(Path.Combine(_iPod, "iPod_Control", "iTunes", "iTunesLock"), FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();

            // When tracks are chosen instead of playlists, they go into a playlist named From
            // IPodCopy. The second Morning would take the same name and is skipped.
            told = Run(null, _iPod, "itunes", _target + "2", "tracks", "Morning");

            Assert.Contains("iTunes: added to playlist From IPodCopy: " + Path.Combine(_target + "2", "The Testers", "First Light - Morning.mp3"), told);
            Assert.Equal("1 tracks copied, 1 skipped, 0 failed.", _boxes.Last());
        }

        [Fact]
        public void CancelStopsAfterTheTrackInProgress()
        {
            // The first track's file is a named pipe: its copy waits until the pipe is opened for
            // writing, once Cancel has been clicked.
            string pipe = Path.Combine(_iPod, "iPod_Control", "Music", "F02", "IJKL.m4a");
            File.Delete(pipe);
            Process.Start("mkfifo", pipe).WaitForExit();

            string[] told = Run(form =>
            {
                ((Button)form.Controls["btnCancel"]).PerformClick();
                // Opening the pipe for writing lets the blocked copy continue, and closing it ends
                // the file.
                File.OpenWrite(pipe).Close();
            }, _iPod, "itunes", _target, "playlists", "Road Trip");

            Assert.Empty(told);
            // Only the track that was in progress when Cancel was clicked gets written.
            Assert.Equal(new[] { "Singles - Yes_No.m4a" }, Directory.GetFiles(_target, "*", SearchOption.AllDirectories).Select(Path.GetFileName));
            Assert.Equal(new[] { "1 tracks copied, 0 skipped, 0 failed. Copying was cancelled." }, _boxes);
        }
    }
}
