using System;
using Microsoft.VisualC;

class SaveFile
{
  private bool                      c_bActive;
  private sbyte[]                   c_pTitle = new sbyte[48];

  public SaveFile(bool bActive)
  {
    c_bActive = bActive;

    c_pTitle.Initialize();
  }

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

  public unsafe void get_Name(sbyte* pChar)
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

  private unsafe void GetName(int iNumber, sbyte* pChar)
  {
    System.Text.StringBuilder pBuffer = null;
    pBuffer = new System.Text.StringBuilder("save/save");
    pBuffer.Insert(pBuffer.Length, iNumber);
    pBuffer.Insert(pBuffer.Length, ".sav");
    System.IO.FileStream pReadFile = new System.IO.FileStream(pBuffer.ToString(), 
                                                              System.IO.FileMode.Open, 
                                                              System.IO.FileAccess.Read, 
                                                              System.IO.FileShare.None);
    int i;
    for(i = 0; i < 48; i++)
	{
      SByte cChar = (SByte)pReadFile.ReadByte();
      pChar[i] = cChar;
      if(cChar == 0)
        break;

	}
    pReadFile.Close();
  }

  public unsafe void SaveGame(int iNumber, sbyte* pTitle)
  {
    c_pSaveFileNames[iNumber].Name = pTitle;
    c_pSaveFileNames[iNumber].Active = true;
    SaveGame(iNumber);
  }

  public void LoadGame(int iNumber)
  {
    System.IO.FileStream pReadFile = null;
    System.Text.StringBuilder pBuffer = null;
    pBuffer = new System.Text.StringBuilder("save/save");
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
    while((Byte)pReadFile.ReadByte() != 0);

    c_pWorldManager.ScreenPosition = ((Byte)pReadFile.ReadByte()*256 + 
                                      (Byte)pReadFile.ReadByte());
    c_pWorldManager.BackRotation = ((((Byte)pReadFile.ReadByte()*256 + 
                                      (Byte)pReadFile.ReadByte()) / 100.0f));

    int iTotal;
    iTotal = (Byte)pReadFile.ReadByte()*256 + (Byte)pReadFile.ReadByte();
    for(int i = 0; i < iTotal; i++)
	{
      int iID;
      sbyte cValue;
      iID = (Byte)pReadFile.ReadByte()*256 + (Byte)pReadFile.ReadByte();
      cValue = (sbyte)pReadFile.ReadByte();
      c_pWorldManager.setGlobalVarValue(iID, cValue);
	}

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
