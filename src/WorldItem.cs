/*
 * Bundles an item number with a base texture, two Cursor objects and a sound pointer, and loads
 * all images at construction through the shared device Module.g_pDevice.
 */
namespace Divided
{
    unsafe class WorldItem
    {
        private int             c_iNumber;
        private Texture*        c_pBaseTexture;
        private Cursor          c_pCursor1;
        private Cursor          c_pCursor2;
        private ushort*         c_lpcSound;
        private int             c_iScreenShow;

        public WorldItem(int iNumber, sbyte* lpcBaseTexture, sbyte* lpcCursorImg1, sbyte* lpcCursorImg1_alpha, sbyte* lpcCursorImg2, sbyte* lpcCursorImg2_alpha, ushort* lpcSound, int iWidth, int iHeight, int iHotspotX, int iHotspotY, int iOffset, int iShowScreen)
        {
            c_iNumber = iNumber;
            // The base texture is loaded without an alpha file; null is passed for that path.
            c_pBaseTexture = Module.LoadTexture(Module.g_pDevice, lpcBaseTexture, null, iOffset);

            c_pCursor1 = new Cursor(Module.g_pDevice);
            // Both cursors share width, height, hotspot and offset and differ only in their image
            // and alpha files.
            c_pCursor1.OpenImageFile(lpcCursorImg1, lpcCursorImg1_alpha, iWidth, iHeight, iHotspotX, iHotspotY, iOffset);
            c_pCursor2 = new Cursor(Module.g_pDevice);
            c_pCursor2.OpenImageFile(lpcCursorImg2, lpcCursorImg2_alpha, iWidth, iHeight, iHotspotX, iHotspotY, iOffset);

            // Only the pointer is kept, so the text it points to must stay valid for as long as
            // the item uses it.
            c_lpcSound = lpcSound;
            // Exposed as Screen; stored as given and not checked here.
            c_iScreenShow = iShowScreen;
        }

        public int Number
        {
            get
            {
                return c_iNumber;
            }
        }

        public Texture* BaseTexture
        {
            get
            {
                return c_pBaseTexture;
            }
        }

        public Cursor Cursor1
        {
            get
            {
                return c_pCursor1;
            }
        }

        public Cursor Cursor2
        {
            get
            {
                return c_pCursor2;
            }
        }

        public int Screen
        {
            get
            {
                return c_iScreenShow;
            }
        }

        public ushort* Sound
        {
            get
            {
                return c_lpcSound;
            }
        }
    }
}
