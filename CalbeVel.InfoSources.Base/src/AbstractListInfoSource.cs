/*
 * Exposes an IList, fetched lazily from a subclass, as an InfoSource whose entries are lightweight
 * Entry handles holding an owner and a list index. GetEntries builds an Entries view. Without
 * filters or sorts, that view maps positions straight to list indices. Otherwise it keeps a List
 * of Entry for the accepted, capped and sorted elements. Enumerator walks an Entries view by
 * position and clamps moves to its bounds. The empty entry uses index -2, unwraps to an item from
 * CreateEmptyItem and joins the list after its first change, and every Entry registers a
 * weak-reference node in the source's bookmark list until it is disposed.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using CalbeVel.Core;

namespace CalbeVel.InfoSources.Base
{
    public abstract class AbstractListInfoSource : InfoSource
    {
        #region Construction & Destruction
        public AbstractListInfoSource()
        {
            Init();
        }

        public AbstractListInfoSource(IContainer container)
        {
            container.Add(this);
            Init();
        }

        private void Init()
        {
            InitializeComponent();
            // Entry's constructor reads ActiveBookmarks, so every constructor must run Init before
            // any Entry is made.
            bookmarks = new LinkedList<WeakReference>();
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

        #endregion

        #region Properties
        /// <summary>
        /// The value is what GetMaxEntryCount reports. Entries treats a negative maxCount as no
        /// limit and caps the view at any value of zero or more.
        /// </summary>
        [DefaultValue(-1)]
        public int MaxEntryCount
        {
            get
            {
                return maxEntryCount;
            }
            set
            {
                maxEntryCount = value;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Reading List here calls GetInternalList on first use, and a null list counts as having
        /// no entries.
        /// </summary>
        public override bool HasEntries()
        {
            IList list = List;
            return list != null && list.Count > 0;
        }

        /// <summary>
        /// A negative index sends null to the base instead of an entry. Any index of zero or more
        /// is wrapped without a range check.
        /// </summary>
        public void BeginRefresh(int entryIndex)
        {
            base.BeginRefresh(entryIndex >= 0 ? new Entry(this, entryIndex) : null);
        }

        /// <summary>
        /// Unlike BeginRefresh, the index must fall inside the list, so the empty-entry index -2 is
        /// rejected here as well.
        /// </summary>
        public void BeginEdit(int entryIndex)
        {
            if(entryIndex < 0 || entryIndex >= List.Count)
                throw new ArgumentOutOfRangeException(string.Format("Invalid entry index: {0}", entryIndex));
            base.BeginEdit(new Entry(this, entryIndex));
        }
        #endregion

        #region Helper properties
        /// <summary>
        /// Get a list of objects of this source.
        /// </summary>
        protected IList List
        {
            get
            {
                // The subclass list is fetched once and cached. GetInternalList is asked again
                // only while it keeps returning null, and nothing in this class clears the cache.
                if(list == null)
                    list = GetInternalList();
                return list;
            }
        }

        /// <summary>
        /// Weak references, so a bookmark does not keep its entry alive. Each Entry removes its own
        /// node on Dispose; nodes of entries collected undisposed are swept as new entries come.
        /// </summary>
        protected LinkedList<WeakReference> ActiveBookmarks
        {
            get
            {
                return bookmarks;
            }
        }
        #endregion

        #region IInfoSource Members

        /// <summary>
        /// The count and any filtered list are fixed when the view is built, so later list changes
        /// do not update an existing view.
        /// </summary>
        protected sealed override IInfoEntries GetEntries(int maxCount, EntryFilters filters, 
            EntrySortDescriptions sorts)
        {
            return new Entries(this, maxCount, filters, sorts);
        }

        /// <summary>
        /// Resolves an entry to its object. Null gives null, a non-Entry fails the cast, and an
        /// Entry of another source throws. The empty entry yields whatever CreateEmptyItem returns
        /// on this call, and any other entry reads List at its index.
        /// </summary>
        protected internal sealed override object UnwrapEntry(IInfoEntry entry)
        {
            if(entry == null)
                return null;

            Entry e = (Entry)entry;
            if(e.Owner != this)
                throw new ArgumentException("The IInfoEntry belongs to other InfoSource", "entry");

            if(e.ListIndex == Entry.EMPTY_ENTRY_INDEX)
                return CreateEmptyItem();
            return List[e.ListIndex];
        }

        protected override void FireAfterEntryChange(object obj, IInfoEntry entry, IEnumerable<InfoField> changedFields)
        {
            Entry e = (Entry)entry;
            // After its first change, the empty entry's new object is appended to the list and the
            // entry takes the index List.Add returns. From then on it unwraps to the list element.
            if(e.ListIndex == Entry.EMPTY_ENTRY_INDEX)
                e.ListIndex = List.Add(obj);
            base.FireAfterEntryChange(obj, entry, changedFields);
        }

        /// <summary>
        /// Each call makes a new Entry, which also takes a bookmark node.
        /// </summary>
        protected sealed override IInfoEntry CreateEmptyEntry()
        {
            return new Entry(this, Entry.EMPTY_ENTRY_INDEX);
        }

        protected override bool SupportsSorting
        {
            get { return true; }
        }

        protected override int GetMaxEntryCount()
        {
            return MaxEntryCount;
        }

        #endregion

        /// <summary>
        /// GetInternalList is called lazily from List. CreateEmptyItem is called on each unwrap of
        /// the empty entry and by GetData for an empty-entry range, and GetData falls back to
        /// default field values when it returns null.
        /// </summary>
        protected abstract IList GetInternalList();
        protected abstract object CreateEmptyItem();

        #region Entry class

        /// <summary>
        /// A handle naming one list element by index. Two entries are equal when owner and index
        /// match, so a newly made Entry finds an existing one in a filtered view.
        /// </summary>
        protected class Entry : IInfoEntry, IDisposable
        {
            /// <summary>
            /// -2 is kept apart from -1, which Dispose writes and which IndexOf returns for a null
            /// entry.
            /// </summary>
            public readonly static int EMPTY_ENTRY_INDEX = -2;

            public Entry(AbstractListInfoSource owner, int index)
            {
                this.owner = owner;
                this.index = index;
                // Entries dropped without Dispose leave nodes whose entry is gone; those are swept
                // out whenever the list has doubled since the last sweep.
                LinkedList<WeakReference> marks = owner.ActiveBookmarks;
                if(marks.Count >= owner.bookmarksSweepAt)
                {
                    // next is read before the node may be removed, because Remove detaches n and
                    // clears its Next.
                    for(LinkedListNode<WeakReference> n = marks.First, next; n != null; n = next)
                    {
                        next = n.Next;
                        if(!n.Value.IsAlive)
                            marks.Remove(n);
                    }
                    // With 16 nodes of which 10 are dead, 6 remain, and the next sweep waits until
                    // 2*6+16 = 28 nodes, so sweeps grow rarer as the list grows.
                    owner.bookmarksSweepAt = 2 * marks.Count + 16;
                }
                // The node is kept so Dispose can remove it directly without searching the list.
                node = marks.AddFirst(new WeakReference(this));
            }

            public AbstractListInfoSource Owner
            {
                get { return owner; }
            }

            public int ListIndex
            {
                get { return index; }
                set { index = value; }
            }

            public object Object
            {
                // Reads the list at the stored index each time, so it reflects whatever element
                // sits there now.
                get { return owner.List[index]; }
            }

            public override bool Equals(object obj)
            {
                Entry e = (Entry)obj;
                return e.ListIndex == ListIndex && e.Owner == Owner;
            }

            /// <summary>
            /// Equal entries share an index, so hashing on the index alone agrees with Equals.
            /// </summary>
            public override int GetHashCode()
            {
                return ListIndex;
            }

            #region IDisposable Members

            /// <summary>
            /// Removes this entry's bookmark node and detaches it from its source, leaving
            /// ListIndex at -1 and Owner at null.
            /// </summary>
            public void Dispose()
            {
                owner.ActiveBookmarks.Remove(node);
                owner = null;
                node = null;
                index = -1;
            }

            #endregion

            private int index = -1;
            private AbstractListInfoSource owner;
            private LinkedListNode<WeakReference> node;
      }
        #endregion

        #region Enumerator class
        /// <summary>
        /// Positions are indices into an Entries view, and -1 stands before the first entry.
        /// </summary>
        protected class Enumerator : IInfoSourceEnumerator
        {
            public Enumerator(Entries owner, int position)
            {
                this.owner = owner;
                curIndex = position;
            }

            /// <summary>
            /// Moves by a signed step count and returns the steps actually taken after clamping to
            /// 0..Count-1. From 3 in a view of 5, MoveNext(4) lands on 4 and returns 1. From 2,
            /// MoveNext(-5) lands on 0 and returns -2. In an empty view, a forward move leaves
            /// position -1 and returns 0.
            /// </summary>
            public int MoveNext(int steps)
            {
                int newPos = curIndex + steps;
                if(newPos >= owner.Count)
                {
                    newPos = owner.Count - 1;
                    steps = newPos - curIndex;
                }
                else if(newPos < 0)
                {
                    newPos = 0;
                    steps = newPos - curIndex;
                }
                curIndex = newPos;
                return steps;
            }

            #region IInfoSourceEnumerator Members

            public IInfoEntry Current
            {
                get { return owner[curIndex]; }
            }

            #endregion

            #region IDisposable Members

            public void Dispose()
            {
                owner = null;
                curIndex = -1;
            }

            #endregion

            #region IEnumerator Members

            object System.Collections.IEnumerator.Current
            {
                get { return owner[curIndex]; }
            }

            public bool MoveNext()
            {
                // True only if at least one step was taken, so it turns false at the last entry.
                // From the starting -1, the first call moves to 0.
                return MoveNext(1) > 0;
            }

            public void Reset()
            {
                // Returns to before the first entry, the same position a null start gives.
                curIndex = -1;
            }

            #endregion

            int curIndex = -1;
            Entries owner;
        }
        #endregion

        #region Entries class
        /// <summary>
        /// count is the capped list size. list stays null unless filters or sorts are given, in
        /// which case it holds one Entry for each kept element.
        /// </summary>
        protected class Entries : IInfoEntries
        {
            public Entries(AbstractListInfoSource owner, int maxCount,
                EntryFilters filters, EntrySortDescriptions sorts)
            {
                list = null;
                count = -1;

                count = owner.List.Count;
                this.owner = owner;
                // Any negative maxCount leaves the full count, while 3 on a 10-element list gives
                // 3.
                if(maxCount >= 0 && maxCount < count)
                    count = maxCount;

                bool hasFilters = filters != null && filters.Count > 0;
                bool hasSorts = sorts != null && sorts.Count > 0;

                if(hasFilters || hasSorts)
                {
                    list = new List<Entry>(count);

                    // Scans the source until count elements are accepted. With 10 elements, a cap
                    // of 3 and a filter keeping even indices, it stops after taking 0, 2 and 4.
                    for(int srcIndex = 0, dstIndex = 0;
                        srcIndex < owner.List.Count && dstIndex < count; ++srcIndex)
                    {
                        if(hasFilters && !filters.Accepts(owner.List[srcIndex]))
                            continue;
                        list.Add(new Entry(owner, srcIndex));
                        ++dstIndex;
                    }
                    // count becomes the number actually kept, which can fall below the cap when
                    // the filter rejects elements.
                    count = list.Count;

                    // Sorting orders only the elements the scan already kept, comparing their
                    // objects through sorts.
                    if(hasSorts)
                    {
                        list.Sort(delegate(Entry a, Entry b)
                        {
                            return sorts.Compare(a.Object, b.Object);
                        });
                    }
                }
            }

            public AbstractListInfoSource Owner
            {
                get { return owner; }
            }

            #region IInfoSource Members

            /// <summary>
            /// Gets an IEnumerator object intended for asynchronous access.
            /// Implementation IInfoSource.IEnumerator optimised to iterate forward and backward
            /// relative to given element. You should call Dispose() when enumerating is finished.
            /// </summary>
            /// <param optional="true" name="position">An item of this source to initialize the IEnumerator's
            /// position from which iteration start. Null value means 'start IInfoSource.IEnumerator at beginning'.
            /// </param>
            /// <returns>IInfoSource.IEnumerator object.</returns>
            public virtual IInfoSourceEnumerator GetEnumerator(IInfoEntry position)
            {
                Entry posEntry = position as Entry;
                // A non-null position must be an Entry of this same source. Because && binds
                // tighter than ||, each side of the test is one of these two failures.
                if(position != null && posEntry == null || posEntry != null && posEntry.Owner != owner)
                    throw new ArgumentException("The entry belongs to other InfoSource", "position");

                // IndexOf of null is -1, so a null position starts before the first entry. A given
                // entry starts on itself, so Current is that entry and MoveNext() steps past it.
                // An entry absent from a filtered view also gives -1.
                return new Enumerator(this, IndexOf(position));
            }

            #region IEnumerable<IInfoEntry> Members

            IEnumerator<IInfoEntry> IEnumerable<IInfoEntry>.GetEnumerator()
            {
                return GetEnumerator(null);
            }

            #endregion

            #region IEnumerable Members

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator(null);
            }

            #endregion

            /// <summary>
            /// Count of subitems in collection.
            /// </summary>
            [Browsable(false)]
            public virtual int Count
            {
                get { return count; }
            }

            /// <summary>
            /// Indexer of subitems in collection.
            /// </summary>
            public virtual IInfoEntry this[int index]
            {
                get
                {
                    // Filtered views return the stored Entry, while unfiltered views make a new
                    // Entry, with its own bookmark node, on every read.
                    if(list != null)
                        return list[index];
                    return new Entry(owner, index);
                }
            }

            // Gets index of specified entry in enumerator. Complexity O(count).
            // @param entry IEnumerator entry to find. It is recommended to use IEnumerator.Current value.
            // @return Index of the item in range from 0 to IInfoSource.IEnumerator.count - 1. -1 means there is no such
            // an item in this enumerable object.
            public virtual int IndexOf(IInfoEntry entry)
            {
                if(entry == null)
                    return -1;
                Entry e = (Entry)entry;
                // Filtered views search the stored list with Entry.Equals. Unfiltered views return
                // the entry's list index directly.
                if(list != null)
                    return list.IndexOf(e);

                return e.ListIndex;
            }
            #endregion

            #region IInfoEntries Members

            int IInfoEntries.GetCount()
            {
                return Count;
            }

            IInfoEntry IInfoEntries.GetItem(int index)
            {
                return this[index];
            }

            /// <summary>
            /// Saves content of given range to stream.
            /// </summary>
            public virtual Stream GetData(IInfoEntriesGetDataArgs args)
            {
                IInfoEntry beg = args.GetBegin();
                Entry beginEntry = beg as Entry;
                // Begin and end must each be null or an Entry of this source, the same test
                // GetEnumerator applies to its position.
                if(beg != null && beginEntry == null || beginEntry != null && beginEntry.Owner != owner)
                    throw new ArgumentException("The entry belongs to other InfoSource", "Begin");

                IInfoEntry en = args.GetEnd();
                Entry endEntry = en as Entry;
                if(en != null && endEntry == null || endEntry != null && endEntry.Owner != owner)
                    throw new ArgumentException("The entry belongs to other InfoSource", "End");

                // The range uses list indices, not positions in this view, and both ends are
                // inclusive. A null begin means 0 and a null end means the last list element, so
                // two nulls cover the whole list, including elements a filter or the cap left out.
                int b = beginEntry == null ? 0 : beginEntry.ListIndex;
                int e = endEntry == null ? owner.List.Count - 1 : endEntry.ListIndex;
                List<InfoField> fields = null;
                string[] fieldNames = args.GetFieldNames();
                
                // Null field names select all fields of the source. Otherwise fields are looked up
                // by name and packed in the given order.
                if(fieldNames == null)
                    fields = owner.Fields;
                else
                {
                    fields = new List<InfoField>();

                    foreach(string f in fieldNames)
                    {
                        InfoField field = owner.Fields[f];
                        fields.Add(field);
                    }
                }

                FieldDataPacker packer = new FieldDataPacker(GetFieldDataTypeTraits(fields));

                MemoryStream stream = new MemoryStream();
                BinaryWriter writer = new BinaryWriter(stream);

                // The empty entry has no list element, so it is packed alone from a new empty
                // item, or from default values when CreateEmptyItem returns null.
                if(b == Entry.EMPTY_ENTRY_INDEX)
                {
                    System.Diagnostics.Debug.Assert(e == b);
                    object o = owner.CreateEmptyItem();
                    if(o != null)
                        packer.Pack(writer, GetFieldDataValues(fields, o));
                    else
                        packer.Pack(writer, GetDefaultFieldDataValues(fields));
                }
                else
                {
                    for(int i = b; i <= e; ++i)
                        packer.Pack(writer, GetFieldDataValues(fields, owner.List[i]));
                }

                // Rewound so the caller reads from the first packed record.
                stream.Seek(0, SeekOrigin.Begin);
                return stream;
            }

            #endregion

            private List<Entry> list;
            private int count;
            private AbstractListInfoSource owner;
        }
        #endregion

        private IContainer components = null;
        /// <summary>
        /// Cache filled by the List property.
        /// </summary>
        private IList list = null;
        private int maxEntryCount = -1;
        private LinkedList<WeakReference> bookmarks = null;
        /// <summary>
        /// Node count at which the next Entry constructor sweeps dead bookmark nodes.
        /// </summary>
        private int bookmarksSweepAt = 16;
    }
}
