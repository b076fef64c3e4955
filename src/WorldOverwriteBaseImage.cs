/*
 * Pairs a variable number and value with a replacement base image file pointer; WorldScreen keeps
 * a list of these beside its own base image.
 */
namespace Divided
{
    unsafe class WorldOverwriteBaseImage
    {
        private int                 c_iVarNumber;
        private int                 c_iVarValue;
        private sbyte*              c_lpsBaseImage;

        public WorldOverwriteBaseImage(int iVarNumber, int iVarValue, sbyte* lpsBaseImage)
        {
            c_iVarNumber = iVarNumber;
            c_iVarValue = iVarValue;
            // Stores the pointer only, so the string must outlive this object.
            c_lpsBaseImage = lpsBaseImage;
        }

        public int VarNumber
        {
            get
            {
                return      c_iVarNumber;
            }
        }

        public int VarValue
        {
            get
            {
                return      c_iVarValue;
            }
        }

        public sbyte* BaseImage
        {
            get
            {
                return      c_lpsBaseImage;
            }
        }
    }
}
