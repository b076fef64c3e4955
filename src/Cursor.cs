/*
 * Draws a loaded texture through Module.DrawImage with a hotspot offset applied to the given
 * point. OpenImageFile must run before Render does anything, because only it sets the loaded flag
 * that gates drawing.
 */
namespace Divided
{
    unsafe partial class Cursor
    {
        private IDirect3DDevice9* c_pDevice;
        private Texture* c_pTexture;
        private FullScreenImage* c_pFullScreen;

        /// <summary>
        /// Stays false until OpenImageFile has stored a texture, so Render on a fresh cursor does
        /// nothing.
        /// </summary>
        private bool       c_bLoaded;
        private int        c_iWidth, c_iHeight;
        private int        c_iXHotspot, c_iYHotspot;

        public Cursor(IDirect3DDevice9* pDevice)
        {
            c_pDevice = pDevice;
            c_pFullScreen = Module.New<FullScreenImage>();
            c_bLoaded = false;
        }

        public void OpenImageFile(sbyte* lpFileNameImage, sbyte* lpFileNameAlpha1, int iW, int iH, int iXHotspot, int iYHotspot, int iOffset)
        {
            c_pTexture = Module.LoadTexture(c_pDevice, lpFileNameImage, lpFileNameAlpha1, iOffset);
            c_iWidth = iW;
            c_iHeight = iH;
            c_iXHotspot = iXHotspot;
            c_iYHotspot = iYHotspot;
            c_bLoaded = true;
        }

        public void Render(int iX, int iY)
        {
            if (c_bLoaded)
            {
                // Subtracting the hotspot moves the draw position so that pixel sits under the
                // point: hotspot (8, 4) at point (100, 50) passes (92, 46) to DrawImage.
                Module.DrawImage(c_pFullScreen, c_pTexture, iX - c_iXHotspot, iY - c_iYHotspot, 1.0f);
            }
        }

        public void OpenImageFile(sbyte* lpFileNameImage, sbyte* lpFileNameAlpha1, int iW, int iH, int iXHotspot, int iYHotspot)
        {
            // Short form of the overload above, with offset 0.
            OpenImageFile(lpFileNameImage, lpFileNameAlpha1, iW, iH, iXHotspot, iYHotspot, 0);
        }
    }
}
