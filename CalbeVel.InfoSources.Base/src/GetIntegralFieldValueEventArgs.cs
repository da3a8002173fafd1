/*
 * Carries two untyped, freely settable slots, Object and Value, with no checks; both start null.
 */
using System;
using CalbeVel.Core;
using CalbeVel.Core.Helpers;

namespace CalbeVel.InfoSources.Base
{
    public class GetIntegralFieldValueEventArgs : EventArgs
    {
        private object ob;
        private object val;

        public object Object
        {
            get { return ob; }
            set { ob = value; }
        }

        public object Value
        {
            get { return val; }
            set { val = value; }
        }
    }
}
