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
