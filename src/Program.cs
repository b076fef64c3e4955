using System;
using System.Runtime.InteropServices;

namespace Divided
{
    // The start: builds the game on the stand-in devices, jumps to its first screen and
    // runs one frame per line of standard input until the game or the input ends.
    unsafe static class Program
    {
        /// <summary>
        /// Held as statics so the tests can reach the same managers that Build hands to the game.
        /// </summary>
        public static MouseManager*         c_pMouseManager;
        public static KeyManager*           c_pKeyManager;
        public static GameSoundManager      c_pGameSoundManager;
        public static MusicManager          c_pMusicManager;
        public static SaveManager           c_pSaveManager;
        public static CreditsManager        c_pCreditsManager;

        /// <summary>
        /// The copy lives on the unmanaged heap until Marshal.FreeHGlobal. Build passes these
        /// pointers on and frees none of them.
        /// </summary>
        public static sbyte* Ansi(string sText)
        {
            return (sbyte*)Marshal.StringToHGlobalAnsi(sText);
        }

        public static ushort* Wide(string sText)
        {
            return (ushort*)Marshal.StringToHGlobalUni(sText);
        }

        // The smallest world in which each part of the game can be played once.
        public static GameManager Build()
        {
            WorldManager pWM = null;
            WorldScreen pScreen = null;
            WorldHotspot pHotspot = null;
            WorldOverlay pLamp = null;
            WorldBookCreator pBook = null;
            GameManager pGame = null;

            Module.g_pDevice = Module.New<IDirect3DDevice9>();
            c_pMouseManager = Module.New<MouseManager>();
            // 400,300 is the point the tests move to when nothing should be under the mouse.
            c_pMouseManager->c_iX = 400;
            c_pMouseManager->c_iY = 300;
            c_pKeyManager = Module.New<KeyManager>();
            c_pGameSoundManager = new GameSoundManager();
            c_pMusicManager = new MusicManager();

            // The four top/ images are the top menu's save, restore, quit and sure buttons; the
            // tests find them at x 150, 325, 500 and 325.
            pWM = new WorldManager(2048, 512, 10, Ansi("black.png"), c_pMouseManager, c_pMusicManager, Module.New<VideoPlayer>(), 10000, 10,
                                   Ansi("top/save.png"), Ansi("top/restore.png"), Ansi("top/quit.png"), Ansi("top/sure.png"), 0);
            Global.WM = pWM;
            pWM.SoundManager = c_pGameSoundManager;
            pWM.SetTextureSizes(2048, 512, 1024, 512);

            pWM.AddCursor(Ansi("cursor/normal.png"), Ansi("cursor/alpha.png"), 32, 32, 0, 0);
            pWM.AddCursor(Ansi("cursor/hotspot.png"), Ansi("cursor/alpha.png"), 32, 32, 16, 16);
            pWM.AddCursor(Ansi("cursor/left.png"), Ansi("cursor/alpha.png"), 32, 32, 0, 16);
            pWM.AddCursor(Ansi("cursor/right.png"), Ansi("cursor/alpha.png"), 32, 32, 31, 16);
            pWM.AddCursor(Ansi("cursor/wait.png"), Ansi("cursor/alpha.png"), 32, 32, 16, 16);

            // The code key's array: variables 10 and 11, each 0 or 1, a click turns its neighbour too.
            pWM.AddGlobalVarArray(1, 10, 2, 1, 1).ChangeAjenct = true;

            // 1, the hall (a panorama): a door to the study, lit once variable 11 is 1,
            // and a pedestal that opens the cellar when the book is laid on it.
            pScreen = pWM.AddWorldScreen(1, 1, Ansi("hall.png"));
            pScreen.AddOverwriteBaseImage(11, 1, Ansi("hall_lit.png"));
            pScreen.QHS_StandardMove(50, 100, 300, 400, 2);
            pHotspot = pScreen.AddHotspot(1800, 100, 1950, 400);
            // The second number is the item that must be held. With nothing held the click knocks;
            // with the book (item 1) it goes to screen 3, the cellar.
            pHotspot.AddActionlist(true, 0).addAction(7).addParamObject(0, (long)Wide("knock.wav"));
            pHotspot.AddActionlist(false, 1).addAction(0).addParam(0, 3);

            // 2, the study: the door sound, the code key, a lamp while 11 is 1,
            // and a way out to the cellar while 11 is 1, else to the hall.
            pScreen = pWM.AddWorldScreen(2, 0, Ansi("study.png"));
            // Runs only when the study is entered through a hotspot; the tests show
            // TransportToScreen skips it.
            pScreen.AddPreActionList().addAction(7).addParamObject(0, (long)Wide("door.wav"));
            pScreen.AddCodeKey(400, 200, 64, 64, 10, 1, 0, 0, Ansi("key.png"), 0, (long)Wide("click.wav"));
            pLamp = pScreen.AddOverlay(600, 50, 100, 150, Ansi("lamp.png"));
            // These five values make one condition on variable 11 being 1, the same form the tests
            // give a hotspot on variable 10. The lamp is drawn only while it holds.
            pLamp.addCondition(1);
            pLamp.addCondition(11);
            pLamp.addCondition(1001);
            pLamp.addCondition(0);
            pLamp.addCondition(1);
            pScreen.AddHotspot(0, 0, 100, 512).addVarDependantLocation(11, 1, 3, 1);

            // 3, the cellar: water drips the faster the nearer the mouse is to it.
            pScreen = pWM.AddWorldScreen(3, 0, Ansi("cellar.png"));
            // The tests hear at most one drip in eight frames at 40,300 and two or more in twelve
            // at 424,366.
            pScreen.CustomFunction = 1;
            pWM.AddRepetiveSound(4, Wide("drip.wav"));
            pScreen.QHS_StandardMove(0, 0, 100, 512, 1);

            // The book: an item in the bar whose screen is its first page.
            pWM.AddItem(1, Ansi("item/book.png"), Ansi("item/book_cursor.png"), Ansi("item/alpha.png"), Ansi("item/book_cursor_hot.png"), Ansi("item/alpha.png"),
                        Wide("book.wav"), 48, 48, 24, 24, 0, 20);
            // Puts the book in the bar from the start, so the bar reads { 1 } before any click.
            pWM.ActivateItem(1);
            // Screen 20 is the cover. front.wav plays when turning from or back to the cover,
            // page.wav between later pages.
            pBook = new WorldBookCreator(pWM, Wide("front.wav"), Wide("page.wav"), 20, 0);
            pBook.AddPage(Ansi("book/cover.png"));
            pBook.AddPage(Ansi("book/page1.png"));
            pBook.AddPage(Ansi("book/page2.png"));

            c_pMusicManager.AddSong(1, Wide("music/theme.ogg"));
            // With false, a song that is already playing goes on; true starts it again.
            c_pMusicManager.PlaySong(1, false);

            c_pSaveManager = new SaveManager(pWM, c_pKeyManager, Module.New<CD3DFont>());
            c_pCreditsManager = new CreditsManager(new BitmapFont(), 30, 0.5f, 100, 100, 700, 500);
            c_pCreditsManager.Speed = 400;
            c_pCreditsManager.AddLine(Ansi("DIVIDED"), 1);
            c_pCreditsManager.AddLine(Ansi("a game by Jordan P. Miller"));
            c_pCreditsManager.AddLine(Ansi("Thank you for playing"));

            pGame = new GameManager(c_pGameSoundManager);
            pGame.SetWorldManager(pWM);
            pGame.SetMouseManager(c_pMouseManager);
            pGame.SetMenuManager(new MenuManager(c_pMouseManager, c_pSaveManager));
            pGame.SetMusicManager(c_pMusicManager);
            pGame.SetCreditsManager(c_pCreditsManager);

            // Enters the hall last, after every screen, item and manager it may use has been
            // added.
            pWM.JumpToScreen(1, 0);
            return pGame;
        }

        // One frame: the input line, the game's frame, the end of the frame.
        public static bool Frame(GameManager pGame, string sLine)
        {
            bool bGoOn;

            // Input first, so this frame's Run sees this line's clicks; Input also clears the last
            // frame's clicks and key.
            Module.Input(c_pMouseManager, c_pKeyManager, sLine);
            bGoOn = pGame.Run();
            Module.EndFrame();
            return bGoOn;
        }

        static int Main()
        {
            GameManager pGame = null;
            string sLine;

            try
            {
                pGame = Build();
                // Ends on the end of input (ReadLine gives null) or when Run returns false, as it
                // does once the credits after quitting are over.
                while ((sLine = Console.ReadLine()) != null && Frame(pGame, sLine))
                {
                }
                return 0;
            }
            catch (Exception pE)
            {
                Console.Error.WriteLine(FailSafe.Info);
                Console.Error.WriteLine(pE);
                // Any exception while building or running ends the program with exit code 1.
                return 1;
            }
        }
    }
}
