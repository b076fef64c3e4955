/*
 * Keeps six save slots on disk as save/saveN.sav and holds each slot's title in memory for the
 * slot screen. SaveFile holds a 48-byte zero-terminated title and whether the slot's file exists.
 * SaveManager reads every title at construction; each Run call then draws the titles and handles
 * input: on the save screen a click picks a slot to edit and Enter writes it, on the restore
 * screen a click loads a used slot. SaveGame and LoadGame share one big-endian layout: title, a
 * zero, screen, rotation times 100, global variables, then inventory items.
 */
using System;

class SaveFile
{
  private bool                      c_bActive;
  private sbyte[]                   c_pTitle = new sbyte[48];

  public SaveFile(bool bActive)
  {
    c_bActive = bActive;

    // Initialize does nothing for an sbyte array, so the freshly zeroed title stays empty.
    c_pTitle.Initialize();
  }

  /// <summary>
  /// Zeroes every byte in indices 0 to 46 whose next byte is zero; for "AB" followed by zeros only
  /// the B changes, leaving "A". An empty title stays empty.
  /// </summary>
  public void RemoveLastChar()
  {
    for(int i = 0; i < 47; i++)
	{
	  if(c_pTitle[i+1] == 0)
	  {
	    c_pTitle[i] = 0;
  	  }
	}
  }

  /// <summary>
  /// Appends at the first zero within the first 24 positions and writes a terminator after it; e.g.
  /// "AB" plus C fills index 2 and zeroes index 3. A 24-character title ignores further input.
  /// </summary>
  public void AddChar(Byte bNum)
  {
    for(int i = 0; i < 24; i++)
	{
	  if(c_pTitle[i] == 0)
	  {
	    c_pTitle[i]  = (sbyte)(bNum);
	    c_pTitle[i+1] = 0;
        return;
        }
	}
  }

  public bool Active                   { get { return c_bActive; } set { c_bActive = value; } }
 
  /// <summary>
  /// Copies exactly 48 bytes, so the source must have 48 readable bytes.
  /// </summary>
  public unsafe sbyte* Name
  {
    set
	{
      for(int i = 0; i < 48; i++)
	  {
	    c_pTitle[i] = value[i];
	  }
	}
  }

  /// <summary>
  /// The destination needs room for all 48 bytes.
  /// </summary>
  public unsafe void GetName(sbyte* pChar)
  {
    for(int i = 0; i < 48; i++)
	{
	  pChar[i] = c_pTitle[i];
	}
  }

}

partial class SaveManager
{
  private WorldManager              c_pWorldManager;
  private unsafe KeyManager*        c_pKeyManager;
  private SaveFile[]                c_pSaveFileNames;
  private unsafe CD3DFont*          c_pFont;
  private int                       c_iEdit;

  public unsafe SaveManager(WorldManager pWorldManager, KeyManager* pKeyManager, CD3DFont* pFont)
  {
    c_pWorldManager   = pWorldManager;
    c_pKeyManager     = pKeyManager;
    c_pFont           = pFont;
    c_pSaveFileNames  = new SaveFile[6];
    // A slot gets its title from disk only when its file exists.
    for(int i = 0; i < 6; i++)
      ReadSaveFile(i);
    c_iEdit           = -1;
  }

  private unsafe void ReadSaveFile(int iNumber)
  {
    sbyte* pTitle = stackalloc sbyte[48];
    c_pSaveFileNames[iNumber] = new SaveFile(CheckSaveFile(iNumber));
    if(c_pSaveFileNames[iNumber].Active)
    {
      GetName(iNumber, pTitle);
      c_pSaveFileNames[iNumber].Name = pTitle;
    }
  }

  public bool CheckSaveFile(int iNumber)
  {
    return System.IO.File.Exists("save/save" + iNumber + ".sav");
  }

  /// <summary>
  /// Big-endian 16-bit; e.g. 1000 writes 3 then 232. Only values in 0 to 65535 read back unchanged.
  /// </summary>
  private static void WriteWord(System.IO.FileStream pFile, int iValue)
  {
    pFile.WriteByte((Byte)(iValue / 256));
    pFile.WriteByte((Byte)(iValue % 256));
  }

  // Writes the layout that LoadGame reads.
  public unsafe void SaveGame(int iNumber)
  {
    sbyte* pTitle = stackalloc sbyte[48];
    System.IO.Directory.CreateDirectory("save");
    System.IO.FileStream pWriteFile = new System.IO.FileStream("save/save" + iNumber + ".sav",
                                                               System.IO.FileMode.Create,
                                                               System.IO.FileAccess.Write,
                                                               System.IO.FileShare.None);
    c_pSaveFileNames[iNumber].GetName(pTitle);
    // At most 47 title bytes and then a zero, which LoadGame skips to.
    for(int i = 0; i < 47 && pTitle[i] != 0; i++)
      pWriteFile.WriteByte((Byte)pTitle[i]);
    pWriteFile.WriteByte(0);

    WriteWord(pWriteFile, c_pWorldManager.ScreenPosition);
    // Rotation is kept in truncated hundredths: 1.237 is stored as 123 and loads as 1.23.
    WriteWord(pWriteFile, (int)(c_pWorldManager.Rotation * 100));

    WriteWord(pWriteFile, c_pWorldManager.GlobalVars.Count);
    foreach(WorldGlobalVar pVar in c_pWorldManager.GlobalVars)
    {
      WriteWord(pWriteFile, pVar.Number);
      pWriteFile.WriteByte(pVar.Value);
    }

    // The count and each item number take one byte, so at most 255 items fit.
    pWriteFile.WriteByte((Byte)c_pWorldManager.Inventory.ActiveItems.Count);
    foreach(WorldItem pItem in c_pWorldManager.Inventory.ActiveItems)
      pWriteFile.WriteByte((Byte)pItem.Number);
    pWriteFile.Close();
  }

  // The row of the slot screen under the mouse, or -1.
  public int Row(int iX, int iY)
  {
    // Rows are 50 pixels tall in a 400 by 300 box at (200,150), giving rows 0 to 5; e.g. y = 275
    // gives row 2.
    if(iX < 200 || iX >= 600 || iY < 150 || iY >= 450)
      return -1;
    return (iY - 150) / 50;
  }

  // One frame of the slot screen (1 save, 2 restore); false once it is done.
  public unsafe bool Run(int iScreen, MouseManager* pMouseManager)
  {
    sbyte* pTitle = stackalloc sbyte[48];
    int iRow = Row(Module.GetMouseX(pMouseManager), Module.GetMouseY(pMouseManager));
    int iKey;

    // Titles sit 10 pixels inside the row Row reports for them.
    for(int i = 0; i < 6; i++)
    {
      c_pSaveFileNames[i].GetName(pTitle);
      Module.DrawText(c_pFont, 210, 160 + i * 50, pTitle);
    }

    // Right click leaves the screen; a slot under edit rereads its title from disk, or becomes
    // empty if it has no file, dropping the unsaved edit.
    if(Module.RightClicked(pMouseManager))
    {
      if(c_iEdit != -1)
        ReadSaveFile(c_iEdit);
      c_iEdit = -1;
      return false;
    }

    if(Module.LeftClicked(pMouseManager) && iRow != -1)
    {
      // On the save screen any row, used or not, becomes the edited slot; on restore only slots
      // with a file load.
      if(iScreen == 1)
        c_iEdit = iRow;
      else if(c_pSaveFileNames[iRow].Active)
      {
        LoadGame(iRow);
        c_pWorldManager.JumpToScreen(c_pWorldManager.ScreenPosition);
        return false;
      }
    }

    if(c_iEdit != -1)
    {
      // 8 (backspace) deletes, 13 (Enter) saves and leaves, 0 means no key, and any other code is
      // appended as a title byte.
      iKey = Module.ReadKey(c_pKeyManager);
      if(iKey == 8)
        c_pSaveFileNames[c_iEdit].RemoveLastChar();
      else if(iKey == 13)
      {
        c_pSaveFileNames[c_iEdit].Active = true;
        SaveGame(c_iEdit);
        c_iEdit = -1;
        return false;
      }
      else if(iKey != 0)
        c_pSaveFileNames[c_iEdit].AddChar((Byte)iKey);
    }
    return true;
  }

  /// <summary>
  /// Reads the title at the start of the file, stopping after its zero or 48 bytes; end of file
  /// (-1) becomes 0 through Math.Max, so a short file still ends the title.
  /// </summary>
  private unsafe void GetName(int iNumber, sbyte* pChar)
  {
    System.Text.StringBuilder pBuffer = new System.Text.StringBuilder("save/save");
    pBuffer.Insert(pBuffer.Length, iNumber);
    pBuffer.Insert(pBuffer.Length, ".sav");
    System.IO.FileStream pReadFile = new System.IO.FileStream(pBuffer.ToString(), 
                                                              System.IO.FileMode.Open, 
                                                              System.IO.FileAccess.Read, 
                                                              System.IO.FileShare.None);
    int i;
    for(i = 0; i < 48; i++)
	{
      SByte cChar = (SByte)Math.Max(pReadFile.ReadByte(), 0);
      pChar[i] = cChar;
      if(cChar == 0)
        break;

	}
    pReadFile.Close();
  }

  /// <summary>
  /// Stores the 48-byte title, marks the slot used and writes its file.
  /// </summary>
  public unsafe void SaveGame(int iNumber, sbyte* pTitle)
  {
    c_pSaveFileNames[iNumber].Name = pTitle;
    c_pSaveFileNames[iNumber].Active = true;
    SaveGame(iNumber);
  }

  public void LoadGame(int iNumber)
  {
    System.IO.FileStream pReadFile = null;
    System.Text.StringBuilder pBuffer = new System.Text.StringBuilder("save/save");
    pBuffer.Insert(pBuffer.Length, iNumber);
    pBuffer.Insert(pBuffer.Length, ".sav");
	string lpcFileName = pBuffer.ToString();
    if(!CheckSaveFile(iNumber))
	{
	  return;
	}
    
    pReadFile = new System.IO.FileStream(lpcFileName, 
                                         System.IO.FileMode.Open, 
                                         System.IO.FileAccess.ReadWrite, 
                                         System.IO.FileShare.None);
    int iChar;
    while((iChar = pReadFile.ReadByte()) > 0);
    if(iChar < 0)
	{
      pReadFile.Close();
	  return;
	}

    c_pWorldManager.ScreenPosition = ((Byte)pReadFile.ReadByte()*256 + 
                                      (Byte)pReadFile.ReadByte());
    // The saved Rotation value is restored into BackRotation.
    c_pWorldManager.BackRotation = ((((Byte)pReadFile.ReadByte()*256 + 
                                      (Byte)pReadFile.ReadByte()) / 100.0f));

    int iTotal;
    iTotal = (Byte)pReadFile.ReadByte()*256 + (Byte)pReadFile.ReadByte();
    // Only the listed ids are set; other global variables keep their current values.
    for(int i = 0; i < iTotal; i++)
	{
      int iID;
      sbyte cValue;
      iID = (Byte)pReadFile.ReadByte()*256 + (Byte)pReadFile.ReadByte();
      cValue = (sbyte)pReadFile.ReadByte();
      c_pWorldManager.setGlobalVarValue(iID, cValue);
	}

    // The inventory is rebuilt from scratch, one item number per byte.
    c_pWorldManager.Inventory.ActiveItems.Clear();
    int iCount;
    iCount = (Byte)pReadFile.ReadByte();
    for(int i = 0; i < iCount; i++)
	{
      c_pWorldManager.ActivateItem((Byte)pReadFile.ReadByte());
	}
    pReadFile.Close();
  }

}
