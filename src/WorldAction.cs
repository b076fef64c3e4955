/*
 * Stores an action type code and its parameters in one flat list, each parameter kept as a type
 * tag followed by its value.
 */
using System;
using System.Collections;

namespace Divided
{
    class WorldAction
    {
        private int            c_iType;
        private ArrayList      c_pParams;

        public WorldAction(int iType)
        {
            c_iType = iType;
            c_pParams = new ArrayList(0);
        }

        public void addParam(int iType, float fNumber)
        {
            c_pParams.Add(iType);
            c_pParams.Add(fNumber);
        }

        public void addParamObject(int iType, object pObject)
        {
            c_pParams.Add(iType);
            c_pParams.Add(pObject);
        }

        public object getParamValueObject(int iNumber)
        {
            // Pairs are laid out tag, value, tag, value, so parameter n's value sits at index
            // 2n+1. After addParam(0, 5) and addParam(1, 7), asking for 1 reads index 3, the boxed
            // float 7.
            return c_pParams[iNumber * 2 + 1];
        }

        public int Type
        {
            get
            {
                return c_iType;
            }
        }

        public int ParamCount
        {
            get
            {
                return c_pParams.Count / 2;
            }
        }
    }
}
