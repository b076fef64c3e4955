/*
 * Pairs a fixed variable number with a mutable byte value; WorldGlobalVarArray creates these and
 * shares the same objects with a caller's global list.
 */
namespace Divided
{
    class WorldGlobalVar
    {
        private int                 c_iNumber;
        /// <summary>
        /// Being a byte, the value can range only from 0 to 255.
        /// </summary>
        private byte                c_btValue;

        public WorldGlobalVar(int iNumber, byte btValue)
        {
            c_iNumber = iNumber;
            c_btValue = btValue;
        }

        public int Number
        {
            get
            {
                return      c_iNumber;
            }
        }

        public byte Value
        {
            get
            {
                return      c_btValue;
            }
            set
            {
                c_btValue = value;
            }
        }
    }
}
