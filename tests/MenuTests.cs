/*
 * Checks the top menu of save, restore and quit: how it fades at the top edge, which button opens
 * which menu screen, and the confirmation that restore and quit ask for.
 */
using Xunit;

namespace Divided.Tests
{
    public unsafe class MenuTests : GameTest
    {
        [Fact]
        public void TopMenuFadesInAtTheTopAndOutBelow()
        {
            string sOut = Frames("400 50", "400 50");
            // Two frames at the top raise the buttons to alpha 0.10, 0.05 a frame. One frame lower
            // drops them to 0.05, and the next frame hides them.
            Assert.Contains("top/save.png at 150,25 alpha 0.10; top/restore.png at 325,25 alpha 0.10; top/quit.png at 500,25 alpha 0.10", sOut);
            Assert.Contains("top/quit.png at 500,25 alpha 0.05", Frames("400 300"));
            Assert.DoesNotContain("top/", Frames("400 300"));
        }

        [Fact]
        public void SaveOpensTheSaveScreen()
        {
            string sOut = Frames("200 50 left", "400 300");
            // The save screen draws on the following frame; the empty title at 210,160 is slot 0.
            Assert.Contains("menu/background.png at 0,0 alpha 1.00; menu/save.png at 0,0 alpha 1.00; menu/black.png at 0,0 alpha 1.00", sOut);
            Assert.Contains("\"\" at 210,160", sOut);
        }

        [Fact]
        public void RestoreAndQuitOpenOnlyWhenSure()
        {
            string sOut = Frames("400 50 left");
            Assert.Contains("top/sure.png at 325,25", sOut);
            // A click away from the menu confirms nothing: back at the top the sure image still
            // stands in the restore place, and no menu screen opens.
            sOut = Frames("400 300", "420 300 left", "400 50");
            Assert.Contains("top/sure.png at 325,25", sOut);
            Assert.DoesNotContain("menu/", sOut);

            Assert.Contains("menu/restore.png", Frames("400 50 left", ""));
            // A right click leaves the restore screen, and the restore button then replaces the
            // sure image.
            Assert.Contains("top/restore.png at 325,25", Frames("400 300 right", "400 50"));

            Assert.Contains("top/sure.png at 500,25", Frames("550 50 left"));
            Assert.Contains("menu/credits.png", Frames("550 50 left", ""));
        }

        [Fact]
        public void EndGameModeHasNoSaveButton()
        {
            WorldTopMenu pMenu = new WorldTopMenu(Program.c_pMouseManager, Program.Ansi("save.png"), Program.Ansi("restore.png"),
                                                  Program.Ansi("quit.png"), Program.Ansi("sure.png"), 0);
            Module.Input(Program.c_pMouseManager, Program.c_pKeyManager, "200 50 left");
            // With true, a click at 200,50, where save stands in the game's menu, gives 0, and
            // only restore and quit are drawn.
            Assert.Equal(0, pMenu.Render(200, true));
            string sOut = Output(Module.EndFrame);
            Assert.Contains("restore.png at 325,25", sOut);
            Assert.DoesNotContain("save.png", sOut);
        }
    }
}
