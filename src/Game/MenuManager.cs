/*
 * Runs the menu screens and the per-frame top-level loop. Each frame, GameManager ticks sound and
 * music, then, by phase, runs the world, the save or restore menu, or the credits. A non-zero menu
 * number from the world goes to MenuManager.SetScreen, which restarts a fade-in. Number 3 also
 * restarts the credits clock, and the menu backdrop keeps drawing beneath the scrolling text.
 * MenuManager draws the background, the screen image and a fading black overlay, and hands slot
 * input to SaveManager.
 */
using System;
using System.Runtime.InteropServices;

class MenuManager
{
  private unsafe MouseManager*                 c_pMouseManager;
  private MusicManager                         c_pMusicManager;
  private SaveManager                          c_pSaveManager;

  private unsafe FullScreenImage*              c_pFullScreen;

  private unsafe Texture*                      c_pBackground;
  private unsafe Texture*                      c_pRestore;
  private unsafe Texture*                      c_pSave;
  private unsafe Texture*                      c_pCredits;

  private Cursor                               c_pCursor;
  private Cursor                               c_pCursorLight;

  private unsafe Texture*                      c_pBlackTexture;
  private unsafe D3Dmat*                       c_pD3Dmat;

  private int                                  c_iCurrentMenu;
  private float                                c_fBlackness;
  
  public unsafe MenuManager(MouseManager* pMouseManager, SaveManager pSaveManager)
  {
    c_pMouseManager = pMouseManager;
    c_pSaveManager  = pSaveManager;
  }

  /// <summary>
  /// Puts an ANSI copy of the path under menu/ in unmanaged memory with
  /// Marshal.StringToHGlobalAnsi, and the pointer goes straight to the native loaders.
  /// </summary>
  private static unsafe sbyte* MenuFile(string sName)
  {
    return (sbyte*)Marshal.StringToHGlobalAnsi("menu/" + sName);
  }

  /// <summary>
  /// Must run before Run draws anything; SetMenuManager calls it. Both cursors share one alpha
  /// image and are 32 by 32.
  /// </summary>
  public unsafe void Load()
  {
    c_pFullScreen    = Module.New<FullScreenImage>();
    c_pBackground    = Module.LoadTexture(Module.g_pDevice, MenuFile("background.png"), null, 0);
    c_pSave          = Module.LoadTexture(Module.g_pDevice, MenuFile("save.png"), null, 0);
    c_pRestore       = Module.LoadTexture(Module.g_pDevice, MenuFile("restore.png"), null, 0);
    c_pCredits       = Module.LoadTexture(Module.g_pDevice, MenuFile("credits.png"), null, 0);
    c_pBlackTexture  = Module.LoadTexture(Module.g_pDevice, MenuFile("black.png"), null, 0);

    c_pCursor        = new Cursor(Module.g_pDevice);
    c_pCursor.OpenImageFile(MenuFile("cursor.png"), MenuFile("cursor_alpha.png"), 32, 32, 0, 0);
    c_pCursorLight   = new Cursor(Module.g_pDevice);
    c_pCursorLight.OpenImageFile(MenuFile("cursor_light.png"), MenuFile("cursor_alpha.png"), 32, 32, 0, 0);
  }

  // One frame of the current screen (1 save, 2 restore, 3 credits); false once it is done.
  public unsafe bool Run()
  {
    bool bStay = true;
    int iX = Module.GetMouseX(c_pMouseManager);
    int iY = Module.GetMouseY(c_pMouseManager);

    Module.DrawImage(c_pFullScreen, c_pBackground, 0, 0, 1.0f);
    // Screen 1 shows the save image, 2 the restore image, and any other number the credits image.
    Module.DrawImage(c_pFullScreen, (c_iCurrentMenu == 1) ? c_pSave : ((c_iCurrentMenu == 2) ? c_pRestore : c_pCredits), 0, 0, 1.0f);
    // c_fBlackness starts at 0 after SetScreen and rises 0.1 per frame, so the overlay alpha goes
    // 1.0, 0.9, ... and stops being drawn after about ten frames.
    if(c_fBlackness < 1.0f)
      Module.DrawImage(c_pFullScreen, c_pBlackTexture, 0, 0, 1.0f - c_fBlackness);
    c_fBlackness = c_fBlackness + 0.1f;

    // The credits screen has no slots, so bStay stays true there; the credits end through
    // CreditsManager instead.
    if(c_iCurrentMenu != 3)
      bStay = c_pSaveManager.Run(c_iCurrentMenu, c_pMouseManager);

    // Over a slot row the lit cursor is shown.
    if(c_iCurrentMenu != 3 && c_pSaveManager.Row(iX, iY) != -1) c_pCursorLight.Render(iX, iY);
    else                                                         c_pCursor.Render(iX, iY);
    return bStay;
  }

  public unsafe void Unload()
  {
    if(c_pBackground != null) Module.DeleteTexture(c_pBackground, 1u);
    if(c_pRestore != null) Module.DeleteTexture(c_pRestore, 1u);
    if(c_pCredits != null) Module.DeleteTexture(c_pCredits, 1u);
    if(c_pBlackTexture != null) Module.DeleteTexture(c_pBlackTexture, 1u);
  }

  /// <summary>
  /// Picks the screen Run draws and restarts the fade-in from full black.
  /// </summary>
  public void SetScreen(int iNumber)
  {
    c_iCurrentMenu = iNumber;
    c_fBlackness = 0;
  }
}

class GameManager
{
  private WorldManager                  c_pWorldManager;
  private unsafe MouseManager*          c_pMouseManager;
  private MenuManager                   c_pMenuManager;
  private GameSoundManager              c_pGameSoundManager;
  private MusicManager                  c_pMusicManager;
  private CreditsManager                c_pCreditsManager;

  /// <summary>
  /// 0 world, 1 save or restore menu, 2 credits.
  /// </summary>
  private int                           c_iPhase;

  public GameManager(GameSoundManager pGameSoundManager)
  {
    c_pGameSoundManager = pGameSoundManager;
    c_iPhase = 0;
  }

  public void SetWorldManager(WorldManager pWorldManager)
  {
    c_pWorldManager = pWorldManager;
  }

  public unsafe void SetMouseManager(MouseManager* pMouseManager)
  {
    c_pMouseManager = pMouseManager;
  }

  public void SetMenuManager(MenuManager pMenuManager)
  {
    c_pMenuManager = pMenuManager;
    // Loading here means the menu textures exist before the world can first ask for a menu.
    pMenuManager.Load();
  }

  public void SetMusicManager(MusicManager pMusicManager)
  {
    c_pMusicManager = pMusicManager;
  }

  public void SetCreditsManager(CreditsManager pCreditsManager)
  {
    c_pCreditsManager = pCreditsManager;
  }

  // One frame: the world (phase 0), the save or restore screen (1) or the credits (2).
  public bool Run()
  {
    int iMenu;

    c_pGameSoundManager.Run();
    c_pMusicManager.Run();

    switch(c_iPhase)
    {
      case 0:
        iMenu = c_pWorldManager.Run();
        // A non-zero result asks for a menu: 1 save, 2 restore, 3 credits.
        if(iMenu != 0)
        {
          c_pMenuManager.SetScreen(iMenu);
          c_iPhase = 1;
          // Credits still pass through SetScreen so the backdrop fades in under the text, and
          // Reset makes the scroll start at this frame.
          if(iMenu == 3)
          {
            c_pCreditsManager.Reset();
            c_iPhase = 2;
          }
        }
        break;
      case 1:
        if(!c_pMenuManager.Run()) c_iPhase = 0;
        break;
      case 2:
        c_pMenuManager.Run();
        // Render turning false is the only way Run returns false.
        return c_pCreditsManager.Render();
    }
    return true;
  }

  public unsafe void AddSound(UInt16 * lpcFile)
  {
    c_pGameSoundManager.AddSound(lpcFile);
  }

}

/// <summary>
/// Static slot through which one WorldManager can be reached without passing it around.
/// </summary>
class Global
{
	public static WorldManager WM;
}
