namespace Divided
{
    unsafe partial class Cursor
    {
        private IDirect3DDevice9* c_pDevice;
        private Texture* c_pTexture;
        private FullScreenImage* c_pFullScreen;

        private bool       c_bLoaded;
        private int        c_iWidth, c_iHeight;
        private int        c_iXHotspot, c_iYHotspot;

        public void OpenImageFile(sbyte* lpFileNameImage, sbyte* lpFileNameAlpha1, int iW, int iH, int iXHotspot, int iYHotspot)
        {
            OpenImageFile(lpFileNameImage, lpFileNameAlpha1, iW, iH, iXHotspot, iYHotspot, 0);
        }
    }
}
