/*
 * Has the same shape as the get counterpart: two untyped, settable slots, Object and Value, both
 * null until set, with no checks.
 */
using System;
using CalbeVel.Core;
using CalbeVel.Core.Helpers;

namespace CalbeVel.InfoSources.Base
{
    public class SetIntegralFieldValueEventArgs : EventArgs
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
