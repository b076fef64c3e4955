using System;
using Microsoft.VisualC;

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
  
  public unsafe void Unload()
  {
    if(c_pBackground != null) Module.DeleteTexture(c_pBackground, 1u);
    if(c_pRestore != null) Module.DeleteTexture(c_pRestore, 1u);
    if(c_pCredits != null) Module.DeleteTexture(c_pCredits, 1u);
    if(c_pBlackTexture != null) Module.DeleteTexture(c_pBlackTexture, 1u);
  }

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

  public unsafe void AddSound(UInt16 * lpcFile)
  {
    c_pGameSoundManager.AddSound(lpcFile);
  }

}

class Global
{
	public static WorldManager WM;
}
