/*
 * An AbstractListInfoSource over exactly one object, which OnGetObject handlers supply when the
 * base first reads its list and which is held from then on. MaxEntryCount is fixed at 1 in Init
 * and exposed read-only. There is no empty item: CreateEmptyItem throws NotSupportedException, so
 * unwrapping the empty entry or packing it in GetData fails.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace CalbeVel.InfoSources.Base
{
    public class SingleObjectInfoSource : AbstractListInfoSource
    {
        #region Delegates and Arguments
        public delegate void GetObjectEventHandler(object sender, GetObjectEventArgs args);
        public class GetObjectEventArgs : EventArgs
        {
            public object Object { get; set; }
        }
        #endregion

        public SingleObjectInfoSource()
        {
            Init();
        }

        public SingleObjectInfoSource(IContainer container)
        {
            container.Add(this);
            Init();
        }

        private void Init()
        {
            // Runs after the base constructor, so it replaces the base default of -1.
            base.MaxEntryCount = 1;
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if(disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }

        #region Properties

        /// <summary>
        /// Hides the settable base property, so only a reference typed as AbstractListInfoSource
        /// can still reach the base setter.
        /// </summary>
        [DefaultValue(1)]
        [Browsable(false)]
        public new int MaxEntryCount
        {
            get
            {
                return base.MaxEntryCount;
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// This event is raised when an object is needed.
        /// </summary>
        public event GetObjectEventHandler OnGetObject
        {
            // Handlers are stored in the inherited Events list under a private static key.
            add{Events.AddHandler(EVENT_GETOBJECT, value);}
            remove{Events.RemoveHandler(EVENT_GETOBJECT, value);}
        }

        #endregion

        protected void BeginEdit()
        {
            BeginEdit(0);
        }

        /// <summary>
        /// The list always holds one element: the last value a handler put in args.Object, or null
        /// when no handler is attached, so HasEntries is true even then.
        /// </summary>
        protected sealed override IList GetInternalList()
        {
            GetObjectEventArgs args = new GetObjectEventArgs();
            GetObjectEventHandler handler =
                (GetObjectEventHandler)Events[EVENT_GETOBJECT];
            if(handler != null)
                handler(this, args);
            ArrayList result = new ArrayList();
            result.Add(args.Object);
            return result;
        }

        protected override object CreateEmptyItem()
        {
            throw new NotSupportedException();
        }

        private static readonly object EVENT_GETOBJECT = new object();

        private IContainer components = null;
    }
}
