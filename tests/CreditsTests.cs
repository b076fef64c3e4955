/*
 * Tests the credits two ways. First it plays the game loop through the quit confirmation until the
 * game ends. Then it calls the credits manager directly after a reset. Both read the title's
 * height from the printed frame lines.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Divided.Tests
{
    public unsafe class CreditsTests : GameTest
    {
        [Fact]
        public void QuitRollsTheCreditsAndEndsTheGame()
        {
            List<int> pHeights = new List<int>();
            bool bGoOn = true;
            // Two clicks on quit start the credits: the first shows the sure image and the second
            // confirms.
            string sOut = Frames("550 50 left", "550 50 left"), sAll = "";

            for (int i = 0; i < 400 && bGoOn; i++)
            {
                sOut = Output(() => bGoOn = Program.Frame(c_pGame, ""));
                sAll += sOut;
                // 365 is 400 less half of 70, which BitmapFont gives the seven letters of DIVIDED;
                // 0.50 is the title line's colour.
                Match pLine = Regex.Match(sOut, "\"DIVIDED\" at 365,(\\d+) colour 0.50");
                if (pLine.Success) pHeights.Add(int.Parse(pLine.Groups[1].Value));
                Assert.Contains("menu/credits.png", sOut);
            }
            Assert.False(bGoOn);
            Assert.Contains("\"Thank you for playing\" at 295,", sAll);
            Assert.True(pHeights.Count > 10);
            Assert.True(pHeights[0] > pHeights[pHeights.Count - 1]);
        }

        [Fact]
        public void ResetStartsTheCreditsAgainFromTheBottom()
        {
            CreditsManager pCredits = Program.c_pCreditsManager;
            pCredits.Reset();
            Thread.Sleep(600);
            string sOut = Output(() => { pCredits.Render(); Module.EndFrame(); });
            // At Speed 400 the title rises about 40 pixels in 100 ms. The second, lower range
            // therefore shows that Reset put it back near the bottom.
            Assert.Matches("\"DIVIDED\" at 365,2\\d\\d colour 0.50", sOut);

            pCredits.Reset();
            Thread.Sleep(100);
            sOut = Output(() => { pCredits.Render(); Module.EndFrame(); });
            Assert.Matches("\"DIVIDED\" at 365,4[3-6]\\d colour 0.50", sOut);
        }
    }
}
