/*
 * Checks hotspots and moves, the panorama's turning, conditions, overlays and overwritten base
 * images, the code key with its array, and the book's pages. Module builds a screen's line as the
 * screen is entered and shows it from the transition on. Tests that change a variable therefore
 * enter the screen again before looking.
 */
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;
using Xunit;

namespace Divided.Tests
{
    public unsafe class WorldTests : GameTest
    {
        [Fact]
        public void HotspotMovesToScreenWithPreActionsAndTransportDoesNot()
        {
            // 500,300 lies over the hall's door. The click plays the study's pre-action sound,
            // which a plain transport skips.
            Assert.Contains("cursor/hotspot.png", Frames("500 300"));
            string sOut = Frames("500 300 left");
            Assert.Contains("sound door.wav", sOut);
            Assert.Contains("screen study.png", sOut);

            c_pWM.TransportToScreen(1);
            c_pWM.TransportToScreen(2);
            sOut = Frames("");
            Assert.DoesNotContain("door.wav", sOut);
            Assert.Contains("screen study.png", sOut);
        }

        private static float Rotation(string sOut)
        {
            // Reads the last rotation printed, searching right to left.
            return float.Parse(Regex.Match(sOut, @"rot (\d+\.\d+)", RegexOptions.RightToLeft).Groups[1].Value, CultureInfo.InvariantCulture);
        }

        [Fact]
        public void PanoramaTurnsAtItsEdgesWithTheTurnCursors()
        {
            string sOut = Frames("50 300", "50 300");
            Assert.Contains("cursor/left.png", sOut);
            float fLeft = Rotation(sOut);
            Assert.InRange(fLeft, 0.01f, 1);

            sOut = Frames("750 300");
            Assert.Contains("cursor/right.png", sOut);
            // Adding 2π before the modulo keeps the difference positive if the right turn wraps
            // below 0.
            float fBack = (fLeft - Rotation(sOut) + 6.2831853f) % 6.2831853f;
            Assert.InRange(fBack, 0.01f, 1);
        }

        [Fact]
        public void ConditionsStopHotspotsAndChooseTargets()
        {
            c_pWM.TransportToScreen(2);
            WorldHotspot pBell = c_pWM.getWorldScreen(2).AddHotspot(700, 0, 1000, 500);
            // These are the lamp's conditions with variable 10 in place of 11, so the bell hotspot
            // does nothing until 10 is 1.
            foreach (int iValue in new[] { 1, 10, 1001, 0, 1 }) pBell.addCondition(iValue);
            pBell.AddActionlist(true, 0).addAction(7).addParamObject(0, (long)Program.Wide("bell.wav"));

            string sOut = Frames("600 300 left");
            Assert.DoesNotContain("bell.wav", sOut);
            // A hotspot blocked by its conditions leaves the normal cursor.
            Assert.Contains("cursor/normal.png", sOut);
            c_pWM.setGlobalVarValue(10, 1);
            Assert.Contains("sound bell.wav", Frames("600 300 left"));

            // 1004: variable 11 is not 1, so the way out leads to the hall; 1001: it is, to the cellar.
            Assert.Contains("screen hall.png", Frames("40 300 left"));
            c_pWM.TransportToScreen(2);
            c_pWM.setGlobalVarValue(11, 1);
            Assert.Contains("screen cellar.png", Frames("40 300 left"));
        }

        [Fact]
        public void OverlaysAndOverwriteBaseImagesFollowTheirVariable()
        {
            c_pWM.TransportToScreen(2);
            Assert.DoesNotContain("lamp.png", Frames(""));
            c_pWM.setGlobalVarValue(11, 1);
            c_pWM.TransportToScreen(2);
            // The line lists the base image, then the lamp, then the code key, each overlay with
            // its frame and place.
            Assert.Contains("screen study.png + lamp.png frame 0 at 600,50 + key.png frame 0 at 400,200", Frames(""));
            c_pWM.TransportToScreen(1);
            Assert.Contains("screen hall_lit.png", Frames(""));
        }

        [Fact]
        public void CodeKeyPlaysChangesItsArrayAndShowsTheNewFrame()
        {
            c_pWM.TransportToScreen(2);
            // With ChangeAjenct, the click turns variable 10 and its neighbour 11, so the lamp
            // appears too. The key's frame is its source x over its width.
            string sOut = Frames("340 280 left");
            Assert.Contains("sound click.wav", sOut);
            Assert.Contains("+ lamp.png frame 0 at 600,50 + key.png frame 1 at 400,200", sOut);
            Assert.Equal(1, c_pWM.getGlobalVarValue(11));
            Assert.True(c_pWM.getGlobalVarArray(1).AllChecked);
            Assert.Equal(3, c_pWM.getGlobalVarArray(1).Total);

            c_pWM.ResetGlobalVarArray(1, 0);
            Assert.False(c_pWM.getGlobalVarArray(1).AllChecked);
            Assert.Equal(0, c_pWM.getGlobalVarArray(1).Total);
        }

        [Fact]
        public void BookPagesTurnForwardAndBackWithTheirSounds()
        {
            c_pWM.TransportToScreen(20);
            // Clicks on the right turn forward and clicks on the left turn back. Leaving or
            // reaching the cover plays front.wav, and other turns play page.wav.
            string sOut = Frames("700 300 left");
            Assert.Contains("sound front.wav", sOut);
            Assert.Contains("screen book/page1.png", sOut);
            sOut = Frames("700 300 left");
            Assert.Contains("sound page.wav", sOut);
            Assert.Contains("screen book/page2.png", sOut);
            Assert.Contains("screen book/page1.png", Frames("100 300 left"));
            sOut = Frames("100 300 left");
            Assert.Contains("sound front.wav", sOut);
            Assert.Contains("screen book/cover.png", sOut);
        }

        [Fact]
        public void ArrayClickTurnsNeighboursAndWrapsOnlyWhereLooped()
        {
            ArrayList pVars = new ArrayList();
            // A 3 by 3 array over nine variables in row order, wrapping across rows only.
            WorldGlobalVarArray pArray = new WorldGlobalVarArray(pVars, 1, 0, 3, 3, 1);
            pArray.ChangeAjenct = true;
            pArray.LoopH = true;

            // Click(0,0) turns 0, its neighbours 1 and 3, and 2 through the row wrap; with no
            // vertical wrap, 6 stays 0.
            pArray.Click(0, 0);
            int[] pExpected = { 1, 1, 1, 1, 0, 0, 0, 0, 0 };
            for (int i = 0; i < 9; i++) Assert.Equal(pExpected[i], ((WorldGlobalVar)pVars[i]).Value);

            // Click(1,0) turns 1, 0, 2 and 4, so the top row goes back to 0 and 4 becomes 1.
            pArray.Click(1, 0);
            pExpected = new[] { 0, 0, 0, 1, 1, 0, 0, 0, 0 };
            for (int i = 0; i < 9; i++) Assert.Equal(pExpected[i], ((WorldGlobalVar)pVars[i]).Value);
        }
    }
}
