/*
 * An AbstractListInfoSource whose list and new items come from event subscribers. GetInternalList
 * raises OnGetList and returns whatever List the handlers left in the args. CreateEmptyItem does
 * the same with OnCreateEmptyItem and Item. Both events live in the component's Events list under
 * private static keys, so with no subscriber the result is null. When several handlers are
 * attached they share one args object, and the last one to set the property decides the result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CalbeVel.Core;
using CalbeVel.Core.Helpers;

namespace CalbeVel.InfoSources.Base
{
    public class ObjectListInfoSource : AbstractListInfoSource
    {
        #region Events
        public class GetListEventArgs : EventArgs
        {
            private IList it;

            public IList List
            {
                get { return it; }
                set { it = value; }
            }
        }

        public delegate void GetListEventHandler(object sender, GetListEventArgs args);

        private static readonly object EVENT_GETLIST = new object();

        public event GetListEventHandler OnGetList
        {
            add { Events.AddHandler(EVENT_GETLIST, value); }
            remove { Events.RemoveHandler(EVENT_GETLIST, value); }
        }

        /// <summary>
        /// Sealed, so a subclass can supply the list only through OnGetList.
        /// </summary>
        protected sealed override IList GetInternalList()
        {
            GetListEventArgs args = new GetListEventArgs();
            GetListEventHandler handler = (GetListEventHandler)Events[EVENT_GETLIST];
            if (handler != null)
                handler(this, args);

            return args.List;
        }

        public class CreateEmptyItemEventArgs : EventArgs
        {
            private object it;

            public object Item
            {
                get { return it; }
                set { it = value; }
            }
        }

        public delegate void CreateEmptyItemEventHandler(object sender, CreateEmptyItemEventArgs args);

        private static readonly object EVENT_CREATE_EMPTY_ITEM = new object();

        public event CreateEmptyItemEventHandler OnCreateEmptyItem
        {
            add { Events.AddHandler(EVENT_CREATE_EMPTY_ITEM, value); }
            remove { Events.RemoveHandler(EVENT_CREATE_EMPTY_ITEM, value); }
        }

        #endregion

        private System.ComponentModel.IContainer components = null;

        public ObjectListInfoSource()
        {
            Init();
        }

        public ObjectListInfoSource(System.ComponentModel.IContainer container)
        {
            container.Add(this);

            Init();
        }

        private void Init()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Not sealed, unlike GetInternalList, so a subclass may override item creation instead of
        /// using the event.
        /// </summary>
        protected override object CreateEmptyItem()
        {
            CreateEmptyItemEventArgs args = new CreateEmptyItemEventArgs();
            CreateEmptyItemEventHandler handler = (CreateEmptyItemEventHandler)Events[EVENT_CREATE_EMPTY_ITEM];
            if (handler != null)
                handler(this, args);

            return args.Item;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
