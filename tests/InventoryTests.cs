/*
 * Checks the item bar at the bottom edge: items standing in it, taking one onto the cursor, and
 * putting it back or in another place. It also checks what a held item changes at hotspots and on
 * its own screen. Bar returns the bar's item numbers in order for comparing with an array.
 */
using System.Collections;
using Xunit;

namespace Divided.Tests
{
    public unsafe class InventoryTests : GameTest
    {
        private void AddItem(int iNumber)
        {
            // Every added item uses c1.png as its cursor, so a held test item shows as c1.png.
            c_pWM.AddItem(iNumber, Program.Ansi("item/" + iNumber + ".png"), Program.Ansi("c1.png"), null, Program.Ansi("c2.png"), null,
                          Program.Wide(iNumber + ".wav"), 48, 48, 24, 24, 0, 2);
        }

        private int[] Bar()
        {
            ArrayList pItems = c_pWM.Inventory.ActiveItems;
            int[] pNumbers = new int[pItems.Count];
            for (int i = 0; i < pItems.Count; i++) pNumbers[i] = ((WorldItem)pItems[i]).Number;
            return pNumbers;
        }

        [Fact]
        public void AddedAndActivatedItemStandsInTheBar()
        {
            AddItem(2);
            c_pWM.ActivateItem(2);
            string sOut = Frames("400 540");
            // The bar steps 100 pixels an item: the book is at 312 and item 2 after it at 412.
            Assert.Matches("item/book.png at 312,512 alpha [0-9.]+; item/2.png at 412,512", sOut);
        }

        [Fact]
        public void ItemIsTakenAndPutBack()
        {
            string sOut = Frames("400 540 left");
            // The held cursor is drawn 24 pixels left of and above the mouse at 400,540.
            Assert.Contains("item/book_cursor.png at 376,516", sOut);
            Assert.Empty(Bar());

            Assert.Contains("item/book_cursor.png", Frames("500 300"));
            // At 250,300 the hall's pedestal hotspot lies under the mouse, which brings the hot
            // cursor.
            Assert.Contains("item/book_cursor_hot.png", Frames("250 300"));

            sOut = Frames("400 300 right");
            // Standing alone, the book is at 362, halfway between 312 and 412, where it and item 2
            // stood together.
            Assert.Contains("item/book.png at 362,512", sOut);
            Assert.Contains("cursor/normal.png", sOut);
            Assert.Equal(new[] { 1 }, Bar());
        }

        [Fact]
        public void HeldItemGoesInWhereClickedAndTakesTheItemThere()
        {
            AddItem(2);
            AddItem(3);
            c_pWM.ActivateItem(2);
            c_pWM.ActivateItem(3);

            // The bar holds 1, 2 and 3. The click at 300 takes the book, and the click at 400 sets
            // it between 2 and 3.
            Frames("300 540 left");
            Assert.Equal(new[] { 2, 3 }, Bar());
            Frames("400 540 left");
            Assert.Equal(new[] { 2, 1, 3 }, Bar());

            Frames("300 540 left");
            // Holding item 2, a click on item 3 puts 2 in and takes 3, whose cursor c1.png is
            // drawn.
            Assert.Contains("c1.png", Frames("450 540 left"));
            Assert.Equal(new[] { 1, 2 }, Bar());
        }

        [Fact]
        public void RightClickShowsTheItemScreenAndGoesBack()
        {
            Frames("50 300", "400 300");
            // Turning left and stopping leaves a rotation that the return from the book's screen
            // must restore.
            float fRotation = c_pWM.Rotation;

            string sOut = Frames("400 540 right");
            Assert.Contains("sound book.wav", sOut);
            Assert.Contains("cursor/wait.png", sOut);
            Assert.Contains("screen book/cover.png", sOut);

            sOut = Frames("400 300 right", "400 300");
            Assert.Contains("sound book.wav", sOut);
            Assert.Contains("screen hall.png", sOut);
            Assert.Equal(fRotation, c_pWM.Rotation);
        }

        [Fact]
        public void HotspotRunsTheListsOfTheHeldItemOnly()
        {
            string sOut = Frames("250 300 left");
            Assert.Contains("sound knock.wav", sOut);
            Assert.Contains("screen hall.png", sOut);

            // With no item held, the pedestal plays the knock and stays in the hall; holding the
            // book runs its other list instead, which leads to the cellar.
            sOut = Frames("400 540 left", "250 300 left");
            Assert.DoesNotContain("knock.wav", sOut);
            Assert.Contains("screen cellar.png", sOut);
        }
    }
}
