/*
 * Groups integer condition codes with an ordered list of WorldAction objects under a bool type
 * flag and an integer number; WorldHotspot.getActionlist selects lists by matching both.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;

namespace Divided
{
    class WorldActionlist
    {
        private bool                c_bType;
        private int                 c_iNumber;
        private ArrayList           c_pConditions;
        private ArrayList           c_pActions;

        /// <summary>
        /// The MarshalAs attributes here and on Type pass the flag as a one-byte boolean across
        /// interop.
        /// </summary>
        public WorldActionlist([MarshalAs(UnmanagedType.U1)]bool bType, int iNumber)
        {
            c_bType = bType;
            c_iNumber = iNumber;
            c_pActions = new ArrayList(0);
            c_pConditions = new ArrayList();
        }

        /// <summary>
        /// Returns the new action so the caller can add its parameters; actions keep the order in
        /// which they were added.
        /// </summary>
        public WorldAction addAction(int iType)
        {
            WorldAction pAction = new WorldAction(iType);
            c_pActions.Add(pAction);

            return pAction;
        }

        public WorldAction getAction(int iNumber)
        {
            return (WorldAction) c_pActions[iNumber];
        }

        public void addCondition(int iValue)
        {
            c_pConditions.Add(iValue);
        }

        /// <summary>
        /// Conditions are boxed ints, so the cast unboxes. An index outside 0..ConditionNumber-1
        /// makes the ArrayList indexer throw.
        /// </summary>
        public int getCondition(int iNumber)
        {
            return (int) c_pConditions[iNumber];
        }

        public bool Type
        {
            [return: MarshalAs(UnmanagedType.U1)] get
            {
                return      c_bType;
            }
        }

        public int Number
        {
            get
            {
                return      c_iNumber;
            }
        }

        public int ActionNumber
        {
            get
            {
                return      c_pActions.Count;
            }
        }

        public int ConditionNumber
        {
            get
            {
                return      c_pConditions.Count;
            }
        }
    }
}
