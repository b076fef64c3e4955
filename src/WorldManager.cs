/*
 * Runs a screen-based game world: WorldManager keeps screens, global variables, cursors, an
 * inventory, a top menu and repeating sounds, and each frame Run reads the mouse, rotates
 * panoramic screens, maps the mouse into screen texture coordinates, gathers the action lists of
 * clicked hotspots, runs those whose conditions pass, then Render draws the display, inventory
 * bar, top menu and cursor. Screen changes go through JumpToScreen, which stops repeating sounds,
 * rebuilds the image from base image and conditional overlays, starts a transition and runs the
 * screen's pre-actions. GameSoundManager.Run and MusicManager.Run must be polled regularly: the
 * first frees finished one-shot sounds and replays due repeating sounds, the second loops the
 * current song. Repeating sound objects are shared between WorldManager's list and the sound
 * manager's list.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

/// <summary>
/// Texture pointers for the three menu buttons plus the "sure" image, which replaces restore or
/// quit while that button waits for its confirming second click.
/// </summary>
unsafe struct TopMenuTextures {
	public Texture* c_pSave;
	public Texture* c_pRestore;
	public Texture* c_pQuit;
	public Texture* c_pSure;
}

partial class WorldTopMenu {

	/// <summary>
	/// Menu alpha: rises 0.05 per Render(iX, ...) call to at most 0.75 and falls 0.05 per
	/// Render(bool) call to 0, so a full fade-in takes 15 frames.
	/// </summary>
	float c_fSemiTransparent;
	unsafe FullScreenImage* c_pFullScreenImage;
	unsafe MouseManager* c_pMouseManager;
	TopMenuTextures c_pTextures;
	unsafe D3Dmat* c_pD3Dmat;
	/// <summary>
	/// Set by the first click on quit; a second click while it is set makes RenderFin return 3.
	/// </summary>
	bool c_bQuit;
	bool c_bRestore;

	public unsafe WorldTopMenu(MouseManager* pMouseManager, sbyte* lpcSave, sbyte* lpcRestore, sbyte* lpcQuit, sbyte* lpcSure, int iOffset) {
		c_pMouseManager			= pMouseManager;
		c_pTextures.c_pSave		= Module.LoadTexture(Module.g_pDevice, lpcSave, null, iOffset);
		c_pTextures.c_pRestore	= Module.LoadTexture(Module.g_pDevice, lpcRestore, null, iOffset);
		c_pTextures.c_pQuit		= Module.LoadTexture(Module.g_pDevice, lpcQuit, null, iOffset);
		c_pTextures.c_pSure		= Module.LoadTexture(Module.g_pDevice, lpcSure, null, iOffset);
		c_pFullScreenImage		= Module.New<FullScreenImage>();
	}

	// Save 150-300, restore 325-475, quit 500-650: restore and quit ask "sure" first.
	private unsafe int RenderFin(int iX, [MarshalAs (UnmanagedType.U1)] bool bEndGameMode) {
		// Result code: 0 nothing, 1 save, 2 restore confirmed, 3 quit confirmed.
		int iR = 0;

		// Clicks count only above y 100; Render(bool) passes iX 0, which lies in no button band.
		if(Module.GetMouseY(c_pMouseManager)<100 && Module.LeftClicked(c_pMouseManager)) {
			// In end-game mode a click in the save band matches no branch and does nothing.
			if(!bEndGameMode && iX>=150 && iX<300)
				iR = 1;
			else if(iX>=325 && iX<475) {
				// Two clicks confirm: the first finds the flag false, returns 0 and sets it; the
				// second returns 2 and clears it. The restore and quit flags are independent, so
				// both can show "sure" at once.
				if(c_bRestore) iR = 2;
				c_bRestore = !c_bRestore;
			} else if(iX>=500 && iX<650) {
				if(c_bQuit) iR = 3;
				c_bQuit = !c_bQuit;
			}
		}

		// Once faded to 0 nothing is drawn, though clicks are still evaluated above.
		if(c_fSemiTransparent > 0) {
			if(!bEndGameMode)
				Module.DrawImage(c_pFullScreenImage, c_pTextures.c_pSave, 150, 25, c_fSemiTransparent);
			Module.DrawImage(c_pFullScreenImage, c_bRestore ? c_pTextures.c_pSure : c_pTextures.c_pRestore, 325, 25, c_fSemiTransparent);
			Module.DrawImage(c_pFullScreenImage, c_bQuit ? c_pTextures.c_pSure : c_pTextures.c_pQuit, 500, 25, c_fSemiTransparent);
		}
		return  iR;
	}

	public int Render(int iX, [MarshalAs (UnmanagedType.U1)] bool bEndGameMode) {
		// Fade-in step; for example 0.72 becomes 0.75 and stays there.
		c_fSemiTransparent =  ((c_fSemiTransparent+0.05f < 0.75f) ? (c_fSemiTransparent+0.05f) : 0.75f );
		return  RenderFin(iX, bEndGameMode);
	}

	public void Render([MarshalAs (UnmanagedType.U1)] bool bEndGameMode) {
		// Fade-out step, floored at 0.
		c_fSemiTransparent =  ((c_fSemiTransparent-0.05f > 0) ? (c_fSemiTransparent-0.05f) : 0 );
		RenderFin(0, bEndGameMode);
	}
}




/// <summary>
/// Wraps one unmanaged sound handle; bLoaded guards every call, so an empty Sound ignores Restart,
/// Stop and Run and reports Done as false.
/// </summary>
class Sound {

	private unsafe SoundUnmanaged* pUn;
	private bool bLoaded;

	public Sound() {
		bLoaded = false;
	}

	public unsafe Sound(ushort* lpcFile) {
		PlayFile(lpcFile);
	}

	public unsafe void PlayFile(ushort* lpcFile) {
		// Releases any earlier handle first, so a Sound owns at most one handle at a time.
		Delete();
		pUn		= Module.OpenSound(lpcFile);
		bLoaded	= true;
		Module.PlaySound(pUn);
	}

	public unsafe void Delete() {
		if(bLoaded) Module.DeleteSound(pUn);
		bLoaded = false;
	}

	public unsafe void Restart()	{	if(bLoaded) Module.PlaySound(pUn);	}
	public unsafe void Stop()		{	if(bLoaded) Module.StopSound(pUn);	}
	public unsafe void Run()		{	if(bLoaded) Module.ResumeSound(pUn);	}

	/// <summary>
	/// False when nothing is loaded, so pollers never treat an empty Sound as finished.
	/// </summary>
	public unsafe bool Done {
		[return: MarshalAs(UnmanagedType.U1)]
		get { return  bLoaded && Module.SoundDone(pUn); }
	}
}



/// <summary>
/// A numbered sound that, while Active, is replayed by GameSoundManager.Run after a random delay
/// between Min and Max milliseconds; the Sound is created on the first Play and kept until Unload.
/// </summary>
class RepetiveSound {
	int c_iNumber;
	Sound c_pSound;

	unsafe ushort* c_lpcFile;

	bool c_bActive;
	bool c_bLoaded;
	int c_iMin;
	int c_iMax;
	/// <summary>
	/// Absolute timeGetTime value after which GameSoundManager.Run plays this sound again.
	/// </summary>
	uint c_dwRestartTime;

	public unsafe RepetiveSound(int iNumber, ushort *lpcFile) {
		c_iNumber  = iNumber;
		c_lpcFile  = lpcFile;
		c_pSound   = null;
		c_bLoaded  = false;
	}

	public int Number {
		get { return  c_iNumber; }
	}

	public bool Active {
		[return: MarshalAs(UnmanagedType.U1)]
		get { return  c_bActive; }

		[param: MarshalAs(UnmanagedType.U1)]
		set {
			c_bActive = value;
			if(value) {
				// Schedules the first play on activation. With Min equal to Max, say both 500, the
				// delay is rand()%500, so 0 to 499; otherwise it is rand() modulo a random value
				// between Min and Max-1, so the first play tends to come sooner than later
				// repeats. Math.Max keeps each modulus at least 1.
				if(c_iMax-c_iMin == 0)
					c_dwRestartTime = Module.timeGetTime()+(uint)(Module.rand()%Math.Max(c_iMax, 1));
				else
					c_dwRestartTime = Module.timeGetTime()+(uint)(Module.rand()%Math.Max(Module.rand()%(c_iMax-c_iMin)+c_iMin, 1));
			}
		}
	}

	public uint RestartTime {
		get { return  c_dwRestartTime; }
	}

	public int Min {
		set { c_iMin = value; }
	}

	public int Max {
		set {
			// Pulls the restart time no later than now plus the new Max: a sound scheduled for
			// now+5000 becomes now+300 when Max is set to 300, so a shorter range takes effect at
			// once.
			c_dwRestartTime  = (c_dwRestartTime < Module.timeGetTime() + (uint)value) ? c_dwRestartTime : Module.timeGetTime() + (uint)value;
			c_iMax = value;
		}
	}
	/// <summary>
	/// After this the next Play opens the file again through a new Sound.
	/// </summary>
	public void Unload() {
		if(c_bLoaded) c_pSound.Delete();
		c_bLoaded = false;
	}

	public unsafe void Play()	{
		// Delay counts from the start of playback: Min 1000 and Max 3000 give a restart 1000 to
		// 2999 ms after this call.
		c_dwRestartTime = Module.timeGetTime()+(uint)((c_iMax-c_iMin == 0) ? 0 : Module.rand()%(c_iMax-c_iMin))+(uint)c_iMin;
		if(c_bLoaded)
			c_pSound.Restart();
		else {
			// The first Play opens and starts the file through Sound's constructor; later calls
			// restart the same handle.
			c_pSound = new  Sound(c_lpcFile);
			c_bLoaded = true;
		}
	}

	public void Stop() {
		if(c_bLoaded)	c_pSound.Stop();
	}
	
}



/// <summary>
/// Keeps one-shot sounds, which it frees once finished, and references to repeating sounds, which
/// it replays or unloads according to their Active flag.
/// </summary>
class GameSoundManager {
	
	private ArrayList pSounds;
	private ArrayList pRepetiveSounds;

	public GameSoundManager() {
		pSounds          = new  ArrayList();
		pRepetiveSounds  = new  ArrayList();
	}

	public unsafe void AddSound(ushort *lpcFile) {
		pSounds.Add(new  Sound(lpcFile));
	}

	public void AddRepetiveSound(RepetiveSound pRepetiveSound) {
		pRepetiveSounds.Add(pRepetiveSound);
	}

	public void Run() {
		int i;
		RepetiveSound pCurrentRepetiveSound = null;
		int j;
		Sound pCurrentSound = null;

		// Normale Sounds:
		for(i = 0; i < pSounds.Count; i++) {
			pCurrentSound = (Sound)pSounds[i];
			if(pCurrentSound.Done) {
				pCurrentSound.Delete();
				pSounds.RemoveAt(i);
				// RemoveAt shifts the following sounds down, so the index is stepped back to check
				// the sound that moved into this slot.
				i--;
			}
		}

		// Wiederholende Sounds:
		for(j = 0; j < pRepetiveSounds.Count; j++) {
			pCurrentRepetiveSound = (RepetiveSound)pRepetiveSounds[j];
			// Inactive repeating sounds release their handle on every Run, so deactivation takes
			// effect at the next poll.
			if(pCurrentRepetiveSound.Active) {
				// Play reschedules RestartTime, so each sound fires once per delay rather than
				// every frame.
				if(Module.timeGetTime()>pCurrentRepetiveSound.RestartTime) {
					pCurrentRepetiveSound.Play();
				}
			} else {
				pCurrentRepetiveSound.Unload();
			}
		}
	}

	/// <summary>
	/// One-shot sounds are freed at once; repeating sounds are only deactivated and release their
	/// handles on the next Run.
	/// </summary>
	public void Clear() {
		Sound pCurrentSound = null;
		int i;
		while(pSounds.Count>0) {
			pCurrentSound = (Sound)pSounds[0];
			pCurrentSound.Delete();
			pSounds.RemoveAt(0);
		}

		for(i = 0; i < pRepetiveSounds.Count; i++)
			((RepetiveSound)pRepetiveSounds[i]).Active = false;
	}
}




class MusicManager_Song {
	private int c_iNumber;
	private unsafe ushort* c_lpPath;

	public unsafe MusicManager_Song(int iNumber, ushort *lpPath) {
		c_iNumber  = iNumber;
		c_lpPath   = lpPath;
	}

	public int Number {
		get { return  c_iNumber; }
	}

	public unsafe ushort* Path	{
		get { return  c_lpPath; }
	}
}

/// <summary>
/// Plays one song at a time; -999 in c_iCurrent means no song.
/// </summary>
class MusicManager {

	private ArrayList c_pFiles;
	private Sound c_pSound;
	private int c_iCurrent;

	/// <summary>
	/// Linear search by number; with duplicate numbers the first added wins, and an unknown number
	/// yields null.
	/// </summary>
	private MusicManager_Song GetSong(int iNumber) {
		int i;
		MusicManager_Song pCS = null;
		for(i = 0, pCS = null; i < c_pFiles.Count; i++) {
			pCS = (MusicManager_Song)c_pFiles[i];
			if(pCS.Number == iNumber)  return  pCS;
		}
		return  null;
	}

	public MusicManager() {
		c_pSound    =  new  Sound();
		c_pFiles    =  new  ArrayList();
		c_iCurrent  =  -999;
	}

	public unsafe void AddSong(int iNumber, ushort* lpFile) {
		c_pFiles.Add(new  MusicManager_Song(iNumber, lpFile));
	}

	public unsafe void PlaySong(int iNumber, [MarshalAs(UnmanagedType.U1)] bool bRestart) {
		// The sentinel -999 as a song number stops the music.
		if(iNumber == -999) Stop();
		else if(iNumber == c_iCurrent) {
			// Asking for the current song keeps it playing unless bRestart asks to start it over.
			if(bRestart) c_pSound.Restart();
		} else {
			// A different song replaces the handle, since PlayFile deletes the old one before
			// opening the new path.
			c_pSound.PlayFile(GetSong(iNumber).Path);
			c_iCurrent = iNumber;
		}
	}

	/// <summary>
	/// Pause keeps c_iCurrent so Play can resume; Stop clears it so Play and Run then do nothing.
	/// </summary>
	public void Pause()	{	c_pSound.Stop();	}
	public void Play()	{
		if(c_iCurrent!=-999)
			c_pSound.Run();
	}
	public void Stop()	{
		c_pSound.Stop();
		c_iCurrent = -999;
	}
	public void Run()	{
		// Loops the current song by restarting it once it reports done; needs regular polling.
		if(c_iCurrent != -999 && c_pSound.Done) c_pSound.Restart();
	}
}




class WorldSubtitleLine {
	uint c_dwTime;
	unsafe sbyte* c_lpLine;

	public unsafe WorldSubtitleLine(uint dwTime, sbyte *lpcLine) {
		c_dwTime = dwTime;
		c_lpLine = lpcLine;
	}

	public uint Time {
		get { return  c_dwTime; }
	}

	public unsafe sbyte* Line {
		get { return  c_lpLine; }
	}
}

class SubtitleItem {

	private ArrayList c_pItems;

	public SubtitleItem() {
		c_pItems = new  ArrayList();
	}

	public unsafe void Add(uint dwTime, sbyte *lpcLine) {
		c_pItems.Add(new  WorldSubtitleLine(dwTime, lpcLine));
	}

	public unsafe sbyte* Get(uint dwTime) {
		// Returns the line that is the right choice for this time.

		int i;
		WorldSubtitleLine pS = null;
		for(i = 0; i < c_pItems.Count; i++) {
			pS = c_pItems[i] as WorldSubtitleLine;
			// Expects lines added in ascending time order and returns the line before the first
			// one timed at or after dwTime. With times 0, 2000, 5000 and dwTime 3000, index 2
			// matches and the line at 2000 is returned; a match at index 0 returns that first
			// line.
			if(pS.Time >= dwTime) return  (c_pItems[Math.Max(i-1, 0)] as WorldSubtitleLine).Line;
		}
		// When dwTime is past every entry, the last line is returned.
		return  pS.Line;
	}
}




partial class WorldManager {

	private unsafe FullScreenImage* c_pFullScreenImage;
	private unsafe MouseManager* c_pMouseManager;
	private MusicManager c_pMusicManager;
	private unsafe Texture* c_pBlackTexture;
	private WorldScreen c_pScreen;
	/// <summary>
	/// Screen to return to when leaving an inventory item's screen with a right click.
	/// </summary>
	private WorldScreen c_pLastScreen;
	private unsafe VideoPlayer* c_pVideoPlayer;
	/// <summary>
	/// Display rotation saved on entering an inventory screen and restored on leaving it.
	/// </summary>
	private float c_fLastRotation;
	private bool c_bScreenIsInventory;
	private int c_iScreenPosition;
	private int c_iTransStandard;
	/// <summary>
	/// Index into c_pCursors; Run resets it to 0 each frame, sets 2 or 3 while rotating left or
	/// right, 4 around inventory jumps, or a hotspot's cursor.
	/// </summary>
	private int c_iCursor;
	/// <summary>
	/// Number of the inventory item carried as the cursor; 0 means none.
	/// </summary>
	private int c_iCursorItem;
	private int c_iWidthPano;
	private int c_iHeightPano;
	private int c_iWidthNormal;
	private int c_iHeightNormal;
	private int c_iMenu;
	private int c_iInventoryItem;
	private bool c_bHideCursor;
	private bool c_bHideInventory;
	/// <summary>
	/// Hides the save button in the top menu; cleared by JumpToScreen and TransportToScreen.
	/// </summary>
	private bool c_bEndGameMode;
	private float c_fRotation;
	private float c_fRotationSpeed;

	private unsafe DisplayScreen* c_pDisplayScreen;

	private ArrayList c_pCursors;
	private ArrayList c_pScreens;
	private ArrayList c_pGlobalVars;
	private ArrayList c_pGlobalVarArrays;

	/// <summary>
	/// Same objects as registered with the GameSoundManager, so activating or deactivating them
	/// here changes what its Run plays.
	/// </summary>
	private ArrayList c_pRepetiveSounds;
	private WorldInventory c_pInventory;
	private WorldTopMenu c_pTopMenu;

	private GameSoundManager c_pGameSoundManager;

	/// <summary>
	/// Time of the previous frame, used to scale rotation by elapsed milliseconds.
	/// </summary>
	private uint c_dLastTime;

	/// <summary>
	/// Copies the overlay's condition numbers into an array for the shared evaluator; no conditions
	/// means always shown. The hotspot and action list overloads below work the same way.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	private bool TestConditionList(WorldOverlay pWO) {
		int i;
		int[] r = null;
		if(pWO.ConditionNumber == 0)
			return  true;

		r = new  int[pWO.ConditionNumber];
		r.Initialize();

		// Jede Bedingung holen
		for(i = 0; i < pWO.ConditionNumber; i++)
			r[i] =  pWO.getCondition(i);

		return  TestConditionList(r, (uint)pWO.ConditionNumber);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	private bool TestConditionList(WorldHotspot pAL) {
		int i;
		int[] a = null;
		if(pAL.ConditionNumber == 0)
			return  true;

		a = new  int[pAL.ConditionNumber];
		a.Initialize();

		// Jede Bedingung holen
		for(i = 0; i < pAL.ConditionNumber; i++)
			a[i] =  pAL.getCondition(i);

		return  TestConditionList(a, (uint)pAL.ConditionNumber);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	private bool TestConditionList(WorldActionlist pAL) {
		int i;
		int[] a = null;
		if(pAL.ConditionNumber == 0)
			return  true;

		a = new  int[pAL.ConditionNumber];
		a.Initialize();

		// Jede Bedingung holen
		for(i = 0; i < pAL.ConditionNumber; i++)
			a[i] =  pAL.getCondition(i);

		return  TestConditionList(a, (uint)pAL.ConditionNumber);
	}

	// Each condition is five numbers: operand type, operand, operator, operand type, operand.
	// Operand type 1 is the global variable of that number, 0 the number itself.
	[return: MarshalAs(UnmanagedType.U1)]
	private bool TestConditionList(int[] a, uint n) {
		int i;
		int iLeft, iRight;

		// Only complete groups of five are read; with n 7 just the group at 0 is checked and the
		// two extra numbers are ignored.
		for(i = 0; i+4 < n; i += 5) {
			iLeft	= (a[i] == 1) ? getGlobalVarValue(a[i+1]) : a[i+1];
			iRight	= (a[i+3] == 1) ? getGlobalVarValue(a[i+4]) : a[i+4];
			// Every group must hold, so the list is an AND. Only operator 1001 (equal) and 1004
			// (not equal) can fail; any other code passes. Example {1,12,1001,0,3} holds when
			// global variable 12 equals 3.
			if(a[i+2] == 1001 && iLeft != iRight)	return  false;		// gleich
			if(a[i+2] == 1004 && iLeft == iRight)	return  false;		// ungleich
		}
		return  true;
	}

	/// <summary>
	/// Action parameters deliver the sound path as a boxed long holding the pointer value.
	/// </summary>
	private unsafe void AddSound(long llFile) {
		AddSound((ushort*)llFile);
	}

	private unsafe void AddSound(ushort *lpcFile) {
		c_pGameSoundManager.AddSound(lpcFile);
	}

	/// <summary>
	/// Remembers the current screen and rotation for the way back in Run, draws one frame with
	/// cursor 4, then plays the item's sound and jumps to the item's screen.
	/// </summary>
	private unsafe void JumpToInventoryScreen(int iNumber) {
		DeactivateAllRepetiveSounds();
		c_pLastScreen				=  c_pScreen;
		c_fLastRotation				=  Module.GetRotation(c_pDisplayScreen);
		c_iCursor					=  4;
		c_iInventoryItem			=  iNumber;
		Render();
		
		c_bScreenIsInventory		=  true;
		AddSound(c_pInventory.GetItem(iNumber).Sound);
		JumpToScreen(c_pInventory.GetItem(iNumber).Screen);
	}
	

	/// <summary>
	/// The black texture must load before CreateDisplay receives it. The sound manager is not
	/// created here, so SoundManager must be set before sounds are added or screens are jumped to.
	/// c_dLastTime seeds the first frame's elapsed time.
	/// </summary>
	private unsafe void Init(int iPanoQualX, int iPanoQualY, int iTransSpeed, sbyte *lpsBlackImage, int iOffset, MouseManager* _pMouseManager, MusicManager pMusicManager, VideoPlayer* pVideoPlayer, float fRotationSpeed, int iTransStandard, sbyte* lpcSave, sbyte* lpcRestore, sbyte* lpcQuit, sbyte* lpcSure, int iOffset2) {
		c_pCursors			= new  ArrayList();
		c_pScreens			= new  ArrayList();
		c_pGlobalVars		= new  ArrayList();
		c_pGlobalVarArrays	= new  ArrayList();
		c_pRepetiveSounds	= new  ArrayList();

		c_pMouseManager		= _pMouseManager;
		c_pMusicManager		= pMusicManager;
		c_pVideoPlayer		= pVideoPlayer;
		c_fRotationSpeed	= fRotationSpeed;
		c_iTransStandard	= iTransStandard;

		c_pBlackTexture		= Module.LoadTexture(Module.g_pDevice, lpsBlackImage, null, iOffset);
		c_pDisplayScreen	= Module.CreateDisplay(Module.g_pDevice, iPanoQualX, iPanoQualY, iTransSpeed, c_pBlackTexture);

		c_pInventory		= new  WorldInventory();
		c_pTopMenu			= new  WorldTopMenu(_pMouseManager, lpcSave, lpcRestore, lpcQuit, lpcSure, iOffset2);

		c_dLastTime			= Module.timeGetTime();
	}

	/// <summary>
	/// Unboxing must use the exact boxed type, so numeric parameters are unboxed as float and then
	/// truncated to int; the sound parameter is a boxed long. Action types other than 0, 1, 7 and
	/// 11 are ignored.
	/// </summary>
	private unsafe void ExcuteActionList(WorldActionlist pAL) {
		int i;
		WorldAction pA = null;

		for(i = 0; i < pAL.ActionNumber; i++) {
			pA = pAL.getAction(i);
			switch(pA.Type) {
				case 0:		// Zu Screen springen
					// Type 0 jumps to screen param 0, using param 1 as transition speed when
					// present, else the standard speed.
					JumpToScreen((int)(float)pA.getParamValueObject(0), (pA.ParamCount > 1) ? (int)(float)pA.getParamValueObject(1) : c_iTransStandard);
					break;
				case 1:		// Screen neu aufbauen
					// Type 1 redraws the current screen from the current variables and transitions
					// with speed param 0 without changing screen.
					BuildScreenImage();
					Module.StartTransition(c_pDisplayScreen, (int)(float)pA.getParamValueObject(0));
					break;
				case 7:		// Sound abspielen
					AddSound((long)pA.getParamValueObject(0));
					break;
				case 11:	// Variablen-Array klicken
					// Type 11 clicks cell (param 1, param 2) of variable array param 0.
					getGlobalVarArray((int)(float)pA.getParamValueObject(0)).Click((int)(float)pA.getParamValueObject(1), (int)(float)pA.getParamValueObject(2));
					break;
			}
		}
	}

	private unsafe void BuildScreenImage() {
		int i;
		sbyte* lpsBaseImage = c_pScreen.BaseImage;
		WorldOverwriteBaseImage pOB = null;
		WorldOverlay pO = null;
		WorldOverlayArray pOA = null;

		// The first override whose variable equals its value replaces the base image, so list
		// order decides between matching overrides.
		for(i = 0; i < c_pScreen.OverwriteBaseImageCount; i++) {
			pOB = c_pScreen.GetOverwriteBaseImage(i);
			if(getGlobalVarValue(pOB.VarNumber) == pOB.VarValue) {
				lpsBaseImage = pOB.BaseImage;
				break;
			}
		}

		// Type 1 screens are panoramas and use the panorama texture size; all others use the
		// normal size.
		if(c_pScreen.Type == 1)	Module.SetScreenImage(c_pDisplayScreen, lpsBaseImage, c_iWidthPano, c_iHeightPano, c_pScreen.Offset);
		else					Module.SetScreenImage(c_pDisplayScreen, lpsBaseImage, c_iWidthNormal, c_iHeightNormal, c_pScreen.Offset);

		for(i = 0; i < c_pScreen.OverlayCount; i++) {
			pO = c_pScreen.GetOverlay(i);
			if(TestConditionList(pO))
				Module.AddScreenOverlay(c_pDisplayScreen, pO.ImagePath, pO.Offset, pO.X, pO.Y, pO.W, pO.H, 0);
		}

		for(i = 0; i < c_pScreen.OverlayCountArray; i++) {
			pOA = c_pScreen.GetOverlayArray(i);
			// Overlay arrays pick a frame from a strip: variable value 2 with W 64 gives a source
			// offset of 128.
			Module.AddScreenOverlay(c_pDisplayScreen, pOA.ImagePath, pOA.Offset, pOA.X, pOA.Y, pOA.W, pOA.H, getGlobalVarValue(pOA.VarDependant)*pOA.W);
		}
	}

	/// <summary>
	/// Draws one frame and returns the top menu result, 0 to 3.
	/// </summary>
	private unsafe int Render() {
		int iMenu;
		int mx = Module.GetMouseX(c_pMouseManager);
		int my = Module.GetMouseY(c_pMouseManager);
		WorldItem pItem = null;

		Module.RenderDisplay(c_pDisplayScreen);
		if(c_pScreen.CustomFunction != 0)
			CustomFunction(c_pScreen.CustomFunction);

		// The inventory bar reacts to the mouse only between y 513 and 574, when not hidden and
		// not on an inventory screen.
		if(my>512 && my<575 && !c_bHideInventory && !c_bScreenIsInventory)
			c_pInventory.Render(mx);
		else
			c_pInventory.Render();

		iMenu = 0;
		// The menu fades in while the mouse is above y 100 and fades out otherwise.
		if(my<100)	iMenu = c_pTopMenu.Render(mx, c_bEndGameMode);
		else		c_pTopMenu.Render(c_bEndGameMode);

		if(!c_bHideCursor) {
			if(c_iCursorItem != 0) {
				pItem = c_pInventory.GetItem(c_iCursorItem);
				// A carried item shows Cursor2 whenever a non-default cursor was chosen, such as
				// over a hotspot, and Cursor1 otherwise.
				if(c_iCursor != 0)	pItem.Cursor2.Render(mx, my);
				else				pItem.Cursor1.Render(mx, my);
			} else
				((Cursor)c_pCursors[c_iCursor]).Render(mx, my);
		}
		return  iMenu;
	}

	public unsafe WorldManager(int iPanoQualX, int iPanoQualY, int iTransSpeed, sbyte *lpsBlackImage, int iOffset, MouseManager* _pMouseManager, MusicManager pMusicManager, VideoPlayer* pVideoPlayer, float fRotationSpeed, int iTransStandard, sbyte* lpcSave, sbyte* lpcRestore, sbyte* lpcQuit, sbyte* lpcSure, int iOffset2) {
		Init(iPanoQualX, iPanoQualY, iTransSpeed, lpsBlackImage, iOffset, _pMouseManager, pMusicManager, pVideoPlayer, fRotationSpeed, iTransStandard, lpcSave, lpcRestore, lpcQuit, lpcSure, iOffset2);
	}

	/// <summary>
	/// Same as the first constructor with the black image loaded at offset 0.
	/// </summary>
	public unsafe WorldManager(int iPanoQualX, int iPanoQualY, int iTransSpeed, sbyte *lpsBlackImage, MouseManager* _pMouseManager, MusicManager pMusicManager, VideoPlayer* pVideoPlayer, float fRotationSpeed, int iTransStandard, sbyte* lpcSave, sbyte* lpcRestore, sbyte* lpcQuit, sbyte* lpcSure, int iOffset2) {
		Init(iPanoQualX, iPanoQualY, iTransSpeed, lpsBlackImage, 0, _pMouseManager, pMusicManager, pVideoPlayer, fRotationSpeed, iTransStandard, lpcSave, lpcRestore, lpcQuit, lpcSure, iOffset2);
	}

	public void SetTextureSizes(int iWidthPano, int iHeightPano, int iWidthNormal, int iHeightNormal) {
		c_iWidthPano   = iWidthPano;
		c_iHeightPano  = iHeightPano;

		c_iWidthNormal = iWidthNormal;
		c_iHeightNormal = iHeightNormal;
	}

	public unsafe WorldScreen AddWorldScreen(int iNumber, int iType, sbyte *lpsBaseImage, int iOffset) {
		WorldScreen pNew = new  WorldScreen(iNumber, iType, iOffset, lpsBaseImage);
		c_pScreens.Add(pNew);

		return pNew;
	}

	public  unsafe WorldScreen AddWorldScreen(int iNumber, int iType, sbyte *lpsBaseImage) {	return  AddWorldScreen(iNumber, iType, lpsBaseImage, 0);	}

	/// <summary>
	/// Linear search; an unknown number returns the last screen in the list, or null when the list
	/// is empty.
	/// </summary>
	public WorldScreen getWorldScreen(int iNumber) {
		int i;
		WorldScreen pS = null;
		for(i = 0, pS = null; i < c_pScreens.Count; i++) {
			pS = (WorldScreen)c_pScreens[i];
			if(pS.Number == iNumber) break;
		}
		return  pS;
	}

	/// <summary>
	/// Registered in both lists so that GameSoundManager.Run schedules it.
	/// </summary>
	public unsafe void AddRepetiveSound(int iNumber, ushort *lpsFile) {
		RepetiveSound pS = new  RepetiveSound(iNumber, lpsFile);

		c_pRepetiveSounds.Add(pS);
		c_pGameSoundManager.AddRepetiveSound(pS);
	}
	
	/// <summary>
	/// Updates every sound with this number; Max may pull an existing schedule earlier, but only a
	/// sound that was inactive gets a fresh random start.
	/// </summary>
	public void ActivateRepetiveSound(int iNumber, int iMin, int iMax) {
		RepetiveSound pS = null;

		int i;
		for(i = 0; i < c_pRepetiveSounds.Count; i++) {
			pS = c_pRepetiveSounds[i] as RepetiveSound;

			if(pS.Number == iNumber) {
				pS.Min = iMin;
				pS.Max = iMax;
				
				if(!pS.Active) {
					pS.Active = true;
				}
			}
		}
	}

	public void DeactivateRepetiveSound(int iNumber) {
		int i;
		RepetiveSound pS = null;

		for(i = 0; i < c_pRepetiveSounds.Count; i++) {
			pS = c_pRepetiveSounds[i] as RepetiveSound;
			if(pS.Number == iNumber)
				pS.Active = false;
		}
	}

	/// <summary>
	/// Called on every screen change, so each screen's pre-actions must reactivate the sounds it
	/// wants.
	/// </summary>
	public void DeactivateAllRepetiveSounds() {
		int i;
		RepetiveSound pS = null;

		for(i = 0; i < c_pRepetiveSounds.Count; i++) {
			pS = c_pRepetiveSounds[i] as RepetiveSound;
			pS.Active = false;
		}
	}


	public void AddGlobalVar(int iNumber, byte btValue) {
		c_pGlobalVars.Add(new  WorldGlobalVar(iNumber, btValue));
	}

	public WorldGlobalVarArray AddGlobalVarArray(int iNumber, int iStart, int iW, int iH, int iNumberMax) {
		// The array shares the variable list; its cells are the consecutive variable numbers from
		// Start, as ResetGlobalVarArray uses them.
		WorldGlobalVarArray pN = new  WorldGlobalVarArray(c_pGlobalVars, iNumber, iStart, iW, iH, iNumberMax);
		c_pGlobalVarArrays.Add(pN);

		return  pN;
	}


	public void ResetGlobalVarArray(int iNumber, sbyte chValue) {
		int i;
		WorldGlobalVarArray pA = getGlobalVarArray(iNumber);

		// Covers Width*Height cells: a 3 by 4 array sets variables Start to Start+11.
		for(i = 0; i < pA.Width*pA.Height; i++)
			setGlobalVarValue(pA.Start+i, chValue);
	}

	public WorldGlobalVarArray getGlobalVarArray(int iNumber) {
		int i;
		WorldGlobalVarArray pR = null;

		for(i = 0, pR = null; i < c_pGlobalVarArrays.Count; i++) {
			pR = (WorldGlobalVarArray)c_pGlobalVarArrays[i];
			if(pR.Number == iNumber) return  pR;
		}
		return  null;
	}

	public WorldGlobalVar getGlobalVar(int iNumber) {
		int i;
		WorldGlobalVar pS = null;

		for(i = 0, pS = null; i < c_pGlobalVars.Count; i++) {
			pS = (WorldGlobalVar)c_pGlobalVars[i];
			if(pS.Number == iNumber) break;
		}
		return  pS;
	}

	public sbyte getGlobalVarValue(int iNumber) {
		int i;
		WorldGlobalVar pS = null;

		for(i = 0, pS = null; i < c_pGlobalVars.Count; i++) {
			pS = (WorldGlobalVar)c_pGlobalVars[i];
			if(pS.Number == iNumber) break;
		}
		// An unknown number yields the value of the last variable in the list.
		return  (sbyte)pS.Value;
	}

	public void setGlobalVarValue(int iNumber, sbyte chValue) {
		int i;
		WorldGlobalVar pS = null;

		for(i = 0, pS = null; i < c_pGlobalVars.Count; i++) {
			pS = (WorldGlobalVar)c_pGlobalVars[i];
			if(pS.Number == iNumber) {
				// Stored as a byte: -1 is kept as 255 and read back as -1 by getGlobalVarValue.
				// Unknown numbers are ignored.
				pS.Value = (byte)chValue;
				break;
			}
		}
	}


	public unsafe void AddItem(int iNumber, sbyte *lpcBaseTexture, sbyte *lpcCursorImg1, sbyte *lpcCursorImg1_alpha, sbyte *lpcCursorImg2, sbyte *lpcCursorImg2_alpha, ushort *plcSound, int iWidth, int iHeight, int iHotspotX, int iHotspotY, int iOffset, int iShowScreen) {
		c_pInventory.AddItem(iNumber, lpcBaseTexture, lpcCursorImg1, lpcCursorImg1_alpha, lpcCursorImg2, lpcCursorImg2_alpha, plcSound, iWidth, iHeight, iHotspotX, iHotspotY, iOffset, iShowScreen);
	}

	public void ActivateItem(int iNumber) {
		c_pInventory.ActivateItem(iNumber);
	}

	public unsafe void AddCursor(sbyte *lpsFileName, sbyte *lpsAlpha, int iW, int iH, int iXhs, int iYhs, int iOffset) {
		Cursor pNew = new  Cursor(Module.g_pDevice);
		pNew.OpenImageFile(lpsFileName, lpsAlpha, iW, iH, iXhs, iYhs, iOffset);
		c_pCursors.Add(pNew);
	}

	public unsafe void AddCursor(sbyte *lpsFileName, sbyte *lpsAlpha, int iW, int iH, int iXhs, int iYhs) {						AddCursor(lpsFileName, lpsAlpha, iW, iH, iXhs, iYhs, 0);	}
	public unsafe void AddCursor(sbyte *lpsFileName, sbyte *lpsAlpha, int iXhs, int iYhs, int iOffset) {						AddCursor(lpsFileName, lpsAlpha, 0, 0, iXhs, iYhs, iOffset);	}
	public unsafe void AddCursor(sbyte *lpsFileName, sbyte *lpsAlpha, int iXhs, int iYhs) {									AddCursor(lpsFileName, lpsAlpha, 0, 0, iXhs, iYhs, 0);	}
	public void AddCursor(Cursor pCursor) {	c_pCursors.Add(pCursor);	}

	public unsafe int Run() {
		int mx;

		int i;
		WorldHotspot pSL = null;
		ArrayList pALR = null;
		int j;
		bool bMF;
		WorldActionlist pSA	= null;

		pALR	= null;							// Die bei der Auswertung, ob ein Klick stattgefunden hat, zu excutierenden Actionlists

		int my;
		int iItemClicked, iHereItemClicked;

		// Milliseconds since the previous frame, so rotation speed does not depend on frame rate.
		float fTime = (float)(Module.timeGetTime() - c_dLastTime);
		
		c_dLastTime		= Module.timeGetTime();
		c_iCursor		= 0;
		mx		        = 0;
		my		        = 0;
		bMF             = false;
		c_fRotation     = Module.GetRotation(c_pDisplayScreen);
		
		// Mouse y between 101 and 499 is the picture area where hotspots are tested.
		if(Module.GetMouseY(c_pMouseManager)>100 && Module.GetMouseY(c_pMouseManager)<500) {
			bMF = true;
			if(c_pScreen.Type == 1) {
				if(Module.GetMouseX(c_pMouseManager)<100) {
					bMF		= false;
					c_iCursor = 2;
					// Rotation grows with distance into the edge: x 50, speed 10 and 16 ms give
					// (100-50)/10*16 = 80; the right edge turns the other way.
					Module.Rotate(c_pDisplayScreen, (100-Module.GetMouseX(c_pMouseManager))/c_fRotationSpeed*fTime);
				} else if(Module.GetMouseX(c_pMouseManager)>700) {
					bMF		= false;
					c_iCursor = 3;
					Module.Rotate(c_pDisplayScreen, (Module.GetMouseX(c_pMouseManager)-700)/-c_fRotationSpeed*fTime);
				}
				// Maps the screen x into the 2048-wide panorama texture, with screen centre 400 at
				// the current rotation and a full turn of 2π equal to 2048. Rotation 0 and x 500
				// give 100; rotation π/2 and x 400 give -512, wrapped to 1536.
				mx	= (int)(Module.GetMouseX(c_pMouseManager)-400+Module.GetRotation(c_pDisplayScreen)/MathF.PI/2*-2048);
				while(mx<0)    mx+= 2048;
				while(mx>2048) mx-= 2048;
				// The 400-pixel-high picture area is scaled to the 512-pixel texture height.
				my	= (Module.GetMouseY(c_pMouseManager)-100)*512/400;
			} else {
				// Normal screens scale the 800-pixel width to 1024.
				mx	= Module.GetMouseX(c_pMouseManager)*1024/800;
				my	= (Module.GetMouseY(c_pMouseManager)-100)*512/400;
			}
		}

		if(Module.GetMouseY(c_pMouseManager)>512 && Module.GetMouseY(c_pMouseManager)<575 && !c_bScreenIsInventory && !c_bHideInventory) {
			if(Module.LeftClicked(c_pMouseManager)) {
				iHereItemClicked = c_iCursorItem;
				// A left click on the bar takes the item under the mouse as cursor; an item
				// carried before is passed back to Click at the same x.
				c_iCursorItem	 = c_pInventory.Click(Module.GetMouseX(c_pMouseManager));
				if(iHereItemClicked != 0) {
					c_pInventory.Click(Module.GetMouseX(c_pMouseManager), iHereItemClicked);
				}
			}
			if(Module.RightClicked(c_pMouseManager)) {
				if(c_iCursorItem != 0) {
					// Right click with a carried item passes it to Click with x 800 and empties
					// the cursor.
					c_pInventory.Click(800, c_iCursorItem);
					c_iCursorItem = 0;
				} else {
					// Right click with an empty cursor opens the screen of the item under the
					// mouse.
					iItemClicked = c_pInventory.RClick(Module.GetMouseX(c_pMouseManager));
					if(iItemClicked != 0) {
						JumpToInventoryScreen(iItemClicked);
					}
				}
			}
		}
		else if(Module.RightClicked(c_pMouseManager)) {
			if(c_iCursorItem != 0) {
	  			c_pInventory.Click(800, c_iCursorItem);
				c_iCursorItem = 0;
			}
			// Right click on an item screen restores the saved rotation, plays the item sound
			// again and returns to the remembered screen.
			if(c_bScreenIsInventory) {
				Module.SetBackRotation(c_pDisplayScreen, c_fLastRotation);
				c_iCursor = 4;
				Render();
				c_bScreenIsInventory = false;
				AddSound(c_pInventory.GetItem(c_iInventoryItem).Sound);
				JumpToScreen(c_pLastScreen.Number);
			}
		}



		if(bMF) {
			// Der Mauswert liegt in der Leinwand, also nach Hotspots suchen.
			
			pALR = new  ArrayList();

			for(i = 0; i < c_pScreen.HotspotCount; i++) {
				pSL = c_pScreen.GetHotspot(i);
				if(pSL.Check(mx, my) && TestConditionList(pSL)) {
					// While an item is carried, simple-move hotspots keep the default cursor.
					if(c_iCursorItem == 0 || !pSL.SimpleMove) {
						// Es ist einer
						// Cursorbild holen
						c_iCursor = pSL.Cursor;
					}
					
					// Action lists are only collected here and run after the loop, since a jump
					// replaces c_pScreen whose hotspots the loop is reading.
					if(Module.LeftClicked(c_pMouseManager)) {
						// Alle Actionlists heraussuchen, die ausgeführt werden sollen
						if(c_iCursorItem == 0)		pSL.getActionlist(true, 0, pALR);
						else						pSL.getActionlist(false, c_iCursorItem, pALR);
					}
				}
			}

			for(j = 0; j < pALR.Count; j++) {
				pSA = (WorldActionlist)pALR[j];
				// Conditions are checked again at run time, so variables changed by an earlier
				// list affect later ones.
				if(TestConditionList(pSA)) {
					ExcuteActionList(pSA);
					// Resets the time base so time spent in actions is not counted as rotation
					// time next frame.
					c_dLastTime = Module.timeGetTime();
				}
			}
		}

		return  Render();
	}

	/// <summary>
	/// Order: stop repeating sounds, select the screen, build its image, set its type, start the
	/// transition, then run pre-actions, which may change variables or reactivate sounds.
	/// </summary>
	public unsafe void JumpToScreen(int iNumber, int iTransSpeed) {
		int i;
		
		c_bEndGameMode  = false;
		DeactivateAllRepetiveSounds();

		try {
			c_pScreen	= getWorldScreen(iNumber);
		}
		catch(System.Exception) {
			// Records where the failure happened in FailSafe.Info and rethrows the same exception.
			FailSafe.Info = "Error during JumpToScreen, loading screen.";
			throw;
		}

		BuildScreenImage();
		
		Module.SetScreenType(c_pDisplayScreen, c_pScreen.Type);	// SCREEN AN BILDSCHIRM ÜBERGEBEN

		try {
			Module.StartTransition(c_pDisplayScreen, iTransSpeed);	// TRANSITION STARTEN
		}
		catch(System.Exception) {
			FailSafe.Info = "Error during JumpToScreen, switch.";
			throw;
		}

		c_iScreenPosition = iNumber;

		// Each pre-action list runs only if its own conditions hold.
		for(i = 0; i < c_pScreen.PreActionsCount; i++) {
			if(TestConditionList(c_pScreen.GetPreActionList(i))) {
				ExcuteActionList(c_pScreen.GetPreActionList(i));
			}
		}

	}

	public void JumpToScreen(int iNumber) {	JumpToScreen(iNumber, c_iTransStandard);	}

	/// <summary>
	/// Same switch as JumpToScreen with transition speed 0, without pre-actions or FailSafe notes.
	/// </summary>
	public unsafe void TransportToScreen(int iNumber) {
		c_bEndGameMode = false;
		DeactivateAllRepetiveSounds();
		c_pScreen = getWorldScreen(iNumber);
		
		BuildScreenImage();

		Module.SetScreenType(c_pDisplayScreen, c_pScreen.Type);
		Module.StartTransition(c_pDisplayScreen, 0);

		c_iScreenPosition = iNumber;
	}

	public GameSoundManager SoundManager {
		set { c_pGameSoundManager  = value; }
	}

	public ArrayList GlobalVars	{
		get { return  c_pGlobalVars; }
	}

	public unsafe float Rotation {
		// Returns the rotation cached at the start of the last Run, while the setter writes to the
		// display directly.
		get { return  c_fRotation; }

		set { Module.SetRotation(c_pDisplayScreen, value); }
	}
	
	public unsafe float BackRotation {
		set { Module.SetBackRotation(c_pDisplayScreen,value); }
	}

	public int ScreenPosition {
		get { return  c_iScreenPosition; }
		set { c_iScreenPosition = value; }
	}

	public WorldInventory Inventory	{
		get { return  c_pInventory; }
	}

	public unsafe void CustomFunction(int iNumber) {
		switch(iNumber) {
			case 1:
				// Distance of the mouse from (424, 366), times 3 plus 50, becomes the repeat range
				// of sound 4, so it repeats faster near that point: distance 0 gives 40 to 50,
				// distance 100 gives 340 to 350.
				int iTemp = (int)(Module.sqrt(Module.pow(Module.GetMouseX(c_pMouseManager) - 424, 2) + Module.pow(Module.GetMouseY(c_pMouseManager) - 366, 2))*3 + 50);
				ActivateRepetiveSound(4, iTemp-10, iTemp);
				break;
		}
	}
}
