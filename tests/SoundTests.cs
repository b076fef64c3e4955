/*
 * Checks one-shot and repeating sounds, the cellar's drip, subtitles and music. It counts the
 * sound lines that Module prints each time a sound starts from its file. A started sound counts as
 * done at once, so a playing song starts again each frame.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Divided.Tests
{
    public unsafe class SoundTests : GameTest
    {
        private static int Count(string sOut, string sSound)
        {
            // The newline after the name stops one file name from matching the start of a longer
            // one.
            return Regex.Matches(sOut, "sound " + Regex.Escape(sSound) + "\n").Count;
        }

        [Fact]
        public void OneShotSoundPlaysOnce()
        {
            string sOut = Output(() => c_pGame.AddSound(Program.Wide("bang.wav"))) + Frames("", "", "");
            Assert.Equal(1, Count(sOut, "bang.wav"));
        }

        [Fact]
        public void RepetitiveSoundRepeatsUntilDeactivatedJumpedOrCleared()
        {
            c_pWM.AddRepetiveSound(5, Program.Wide("wind.wav"));
            c_pWM.ActivateRepetiveSound(5, 10, 20);
            // Over eight frames the activated sound must start at least twice.
            Assert.True(Count(Frames("", "", "", "", "", "", "", ""), "wind.wav") >= 2);

            c_pWM.DeactivateRepetiveSound(5);
            Assert.Equal(0, Count(Frames("", "", "", ""), "wind.wav"));

            c_pWM.ActivateRepetiveSound(5, 10, 20);
            // Jumping to another screen ends the repeats, as deactivating does; the sound
            // manager's Clear ends them too.
            c_pWM.JumpToScreen(2);
            Assert.Equal(0, Count(Frames("", "", "", ""), "wind.wav"));

            c_pWM.ActivateRepetiveSound(5, 10, 20);
            Program.c_pGameSoundManager.Clear();
            Assert.Equal(0, Count(Frames("", "", "", ""), "wind.wav"));

            c_pWM.DeactivateRepetiveSound(5);
            // Activated again with 0 and 0, it starts within two frames.
            c_pWM.ActivateRepetiveSound(5, 0, 0);
            Assert.True(Count(Frames("", ""), "wind.wav") >= 1);
        }

        [Fact]
        public void CellarDripsFasterNearerTheMouse()
        {
            c_pWM.TransportToScreen(3);
            // Far from the drip, at 40,300, it starts at most once in eight frames; at 424,366 it
            // starts at least twice in twelve.
            Assert.True(Count(Frames("40 300", "40 300", "40 300", "40 300", "40 300", "40 300", "40 300", "40 300"), "drip.wav") <= 1);
            string[] pNear = { "424 366", "424 366", "424 366", "424 366", "424 366", "424 366", "424 366", "424 366", "424 366", "424 366", "424 366", "424 366" };
            Assert.True(Count(Frames(pNear), "drip.wav") >= 2);
        }

        [Fact]
        public void SubtitleGivesTheLineAddedLastBeforeTheTime()
        {
            SubtitleItem pSubtitles = new SubtitleItem();
            pSubtitles.Add(0, Program.Ansi("first"));
            pSubtitles.Add(1000, Program.Ansi("second"));
            pSubtitles.Add(2000, Program.Ansi("third"));

            // 0 gives the first line. A time equal to a start still gives the line before it, so
            // 2000 gives second.
            Assert.Equal("first", new string(pSubtitles.Get(0)));
            Assert.Equal("second", new string(pSubtitles.Get(1500)));
            Assert.Equal("second", new string(pSubtitles.Get(2000)));
            Assert.Equal("third", new string(pSubtitles.Get(5000)));
        }

        [Fact]
        public void SongRestartsPausesPlaysOnAndStops()
        {
            MusicManager pMusic = Program.c_pMusicManager;
            // The song starts again at both frames. Paused it does not, and Play brings the
            // restarts back.
            Assert.Equal(2, Count(Frames("", ""), "music/theme.ogg"));

            pMusic.Pause();
            Assert.Equal(0, Count(Frames("", ""), "music/theme.ogg"));
            pMusic.Play();
            Assert.Equal(2, Count(Frames("", ""), "music/theme.ogg"));

            pMusic.Stop();
            pMusic.Play();
            // After Stop, Play starts nothing.
            Assert.Equal(0, Count(Frames("", ""), "music/theme.ogg"));

            Assert.Equal(1, Count(Output(() => pMusic.PlaySong(1, false)), "music/theme.ogg"));
            // PlaySong of the song already playing starts nothing unless its second argument is
            // true.
            Assert.Equal(0, Count(Output(() => pMusic.PlaySong(1, false)), "music/theme.ogg"));
            Assert.Equal(1, Count(Output(() => pMusic.PlaySong(1, true)), "music/theme.ogg"));
        }
    }
}
