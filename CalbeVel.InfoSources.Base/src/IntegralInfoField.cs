/*
 * Delegates reading and writing a field's value to subscribers. GetValue and SetValue put the
 * target object, and for writes the new value, into event args and raise OnGetValue or OnSetValue.
 * Handlers live in the inherited Events list under two private static keys.
 */
using System;
using System.Windows.Forms;

using CalbeVel.Core;
using System.ComponentModel;


namespace CalbeVel.InfoSources.Base
{
    public class IntegralInfoField : InfoField
    {
        public IntegralInfoField()
        {
        }

        public IntegralInfoField(IContainer container)
            : base(container)
        {
            container.Add(this);
        }

        public override object GetValue(object obj)
        {
            GetIntegralFieldValueHandler handler =
                (GetIntegralFieldValueHandler)Events[EVENT_GET_FIELD];

            GetIntegralFieldValueEventArgs e = new GetIntegralFieldValueEventArgs();
            e.Object = obj;

            if (handler != null)
                handler(this, e);

            // Returns whatever the handlers left in e.Value; with several handlers the last write
            // wins, and with none the args' untouched Value comes back.
            return e.Value;
        }

        public override void SetValue(object obj, object value)
        {
            SetIntegralFieldValueHandler handler =
                (SetIntegralFieldValueHandler)Events[EVENT_SET_FIELD];

            SetIntegralFieldValueEventArgs e =
                new SetIntegralFieldValueEventArgs();

            e.Object = obj;
            e.Value = value;

            // With no subscriber the write is dropped without any error.
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// Two distinct object instances, so each event's add, remove and lookup address their own
        /// handler list.
        /// </summary>
        private static readonly object EVENT_GET_FIELD = new object();
        private static readonly object EVENT_SET_FIELD = new object();

        public event GetIntegralFieldValueHandler OnGetValue
        {
            add { Events.AddHandler(EVENT_GET_FIELD, value); }
            remove { Events.RemoveHandler(EVENT_GET_FIELD, value); }
        }

        public event SetIntegralFieldValueHandler OnSetValue
        {
            add { Events.AddHandler(EVENT_SET_FIELD, value); }
            remove { Events.RemoveHandler(EVENT_SET_FIELD, value); }
        }
    }
}
