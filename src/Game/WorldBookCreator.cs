/*
 * Builds a book as consecutive world screens, one per AddPage call, numbered from the given
 * starting page. From the second page on, each new page gets a hotspot on its left edge (x 0 to
 * 200) whose action list carries the previous page's number, and the page before it gets one on
 * its right edge (x 824 to 1024) carrying the new page's number. Both lists also get action 7 with
 * the front sound between the first two pages and the page sound for later pages.
 */
using System;

class WorldBookCreator
{
  private WorldManager          c_pWorldManager;
  private WorldScreen           c_pWorldScreen;
  private unsafe UInt16*        c_lpcFrontSound;
  private unsafe UInt16*        c_lpcPageSound;
  private int                   c_iOffset;
  private int                   c_iPage;
  private int                   c_iPageTotal;

  public unsafe WorldBookCreator(WorldManager pWorldManager, 
                                 UInt16* lpcFrontSound,
                                 UInt16* lpcPageSound,
                                 int iPage,
                                 int iOffset)
  {
    c_pWorldManager = pWorldManager;

    c_lpcFrontSound = lpcFrontSound;
    c_lpcPageSound = lpcPageSound;
    c_pWorldScreen = null;
    c_iPage = iPage;
    c_iOffset = iOffset;
    c_iPageTotal = 0;
  }

  public unsafe WorldScreen AddPage(sbyte* lpcImage)
  {
    // c_pWorldScreen still holds the previous page here, so this hotspot is added to it and points
    // at the page about to be created.
    if(c_iPageTotal != 0)
	{
      WorldHotspot pHotspot;
      WorldActionlist pList;
      WorldAction pAction;
	  
      pHotspot = c_pWorldScreen.AddHotspot(0 + 824, 0 +    0, 0 + 1024, 0 +  512, 3);

      pList = pHotspot.AddActionlist(true, 0);
      pAction = pList.addAction(0);
      pAction.addParam(0, c_iPage);
      pAction.addParam(1, 0.0f);

      pAction = pList.addAction(7);
      if(c_iPageTotal == 1)
	  {
        pAction.addParamObject(0, (long)c_lpcFrontSound);
	  }
      else
	  {
        pAction.addParamObject(0, (long)c_lpcPageSound);
	  }

	}

    // The new page replaces c_pWorldScreen and becomes the one the next call extends.
    c_pWorldScreen = c_pWorldManager.AddWorldScreen(c_iPage, 
													0,
                                                    lpcImage, 
                                                    c_iOffset);

    if(c_iPageTotal != 0)
	{
      WorldHotspot pHotspot;
      WorldActionlist pList;
      WorldAction pAction;
	  
	  pHotspot = c_pWorldScreen.AddHotspot(0 +    0, 0 +    0, 0 +  200, 0 +  512, 2);
	
      pList = pHotspot.AddActionlist(true, 0);
      pAction = pList.addAction(0);
      pAction.addParam(0, c_iPage - 1);
      pAction.addParam(1, 0.0f);
    
      pAction = pList.addAction(7);
      if(c_iPageTotal == 1)
	  {
        pAction.addParamObject(0, (long)c_lpcFrontSound);
	  }
      else
	  {
        pAction.addParamObject(0, (long)c_lpcPageSound);
	  }
	}

	// Pages take consecutive screen numbers, and the total decides which sound the next pair of
	// hotspots uses.
	c_iPageTotal = c_iPageTotal + 1;
    c_iPage = c_iPage + 1;
    
    return c_pWorldScreen;
  }

}
