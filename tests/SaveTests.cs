/*
 * Checks saving and restoring through the menu and by direct calls, titles read back on a new
 * build, a short file and the exact bytes. GameTest deletes the save directory first. Title rows
 * on the menu screens lie at 160 plus 50 a slot, so slot 0 is at 160, slot 1 at 210 and slot 2 at
 * 260.
 */
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace Divided.Tests
{
    public unsafe class SaveTests : GameTest
    {
        private static sbyte* Title(string sTitle)
        {
            // The title is padded with zero characters to 48, so the buffer holds the text
            // followed by zeros.
            sbyte* pTitle = Program.Ansi(sTitle.PadRight(48, '\0'));
            return pTitle;
        }

        [Fact]
        public void SaveIntoAnEmptySlotWithATypedTitleThenOverIt()
        {
            // After slot 0 is clicked, a, x, backspace, b and enter are typed, so the file starts
            // with ab and a zero.
            Frames("200 50 left", "300 160 left", "key a", "key x", "key back", "key b", "key enter");
            Assert.Equal(new byte[] { (byte)'a', (byte)'b', 0 }, File.ReadAllBytes("save/save0.sav")[..3]);
            Assert.Contains("screen hall.png", Frames(""));

            // Slot 0 now shows ab, and the light cursor is drawn over it. The typed c is added to
            // the old title before saving.
            string sOut = Frames("200 50 left", "300 160", "300 160 left", "key c", "key enter", "");
            Assert.Contains("\"ab\" at 210,160", sOut);
            Assert.Contains("menu/cursor_light.png", sOut);
            Assert.Equal(new byte[] { (byte)'a', (byte)'b', (byte)'c', 0 }, File.ReadAllBytes("save/save0.sav")[..4]);
        }

        [Fact]
        public void RestoreGoesBackToTheSavedGame()
        {
            c_pWM.setGlobalVarValue(11, 1);
            Frames("50 300", "400 300");
            float fRotation = c_pWM.Rotation;
            // Slot 1 is saved with title s while variable 11 is 1, the book is in the bar and the
            // hall is turned.
            Frames("200 50 left", "300 210 left", "key s", "key enter");

            Frames("500 300 left", "400 540 left");
            c_pWM.setGlobalVarValue(11, 0);
            Assert.Empty(c_pWM.Inventory.ActiveItems);

            // Restore needs the sure click before its screen opens; the restored rotation may
            // differ from the saved one by 0.011.
            string sOut = Frames("400 50 left", "400 50 left", "", "300 210 left", "400 300");
            Assert.Contains("screen hall_lit.png", sOut);
            Assert.Equal(1, c_pWM.getGlobalVarValue(11));
            Assert.Single(c_pWM.Inventory.ActiveItems);
            Assert.InRange(c_pWM.Rotation - fRotation, -0.011f, 0.011f);
        }

        [Fact]
        public void EmptySlotOnTheRestoreScreenDoesNothing()
        {
            Frames("400 50 left", "400 50 left", "");
            Assert.Contains("menu/restore.png", Frames("300 310 left", ""));
            Assert.False(File.Exists("save/save3.sav"));
        }

        [Fact]
        public void SavedTitlesComeBackAndDirectCallsSaveAndLoad()
        {
            Program.c_pSaveManager.SaveGame(2, Title("kept"));
            c_pWM.setGlobalVarValue(10, 1);
            c_pWM.TransportToScreen(3);
            c_pWM.Inventory.ActiveItems.Clear();

            Program.c_pSaveManager.LoadGame(2);
            Assert.Equal(1, c_pWM.ScreenPosition);
            Assert.Equal(0, c_pWM.getGlobalVarValue(10));
            Assert.Single(c_pWM.Inventory.ActiveItems);

            c_pGame = Program.Build();
            // A new build reads the title of slot 2 back from its file.
            Assert.Contains("\"kept\" at 210,260", Frames("200 50 left", ""));
        }

        [Fact]
        public void TruncatedSaveFileShowsItsTitleAndRestoresNothing()
        {
            Directory.CreateDirectory("save");
            File.WriteAllBytes("save/save0.sav", new byte[] { 97, 98, 99 });
            c_pGame = Program.Build();
            Assert.Contains("\"abc\" at 210,160;", Frames("400 50 left", "400 50 left", ""));

            // A three-byte file holds only a title. Restoring it must end within five seconds and
            // leave the screen and bar unchanged.
            Assert.True(Task.Run(() => Frames("300 160 left", "400 300")).Wait(5000));
            Assert.Equal(1, Global.WM.ScreenPosition);
            Assert.Single(Global.WM.Inventory.ActiveItems);
        }

        [Fact]
        public void SaveFileHoldsTheExactBytes()
        {
            c_pWM.setGlobalVarValue(11, 1);
            c_pWM.ScreenPosition = 258;
            Program.c_pSaveManager.SaveGame(0, Title("ab"));
            // Every byte is pinned, so any change to the save format fails this test.
            Assert.Equal(new byte[] { 97, 98, 0, 1, 2, 0, 0, 0, 2, 0, 10, 0, 0, 11, 1, 1, 1 }, File.ReadAllBytes("save/save0.sav"));
        }
    }
}
