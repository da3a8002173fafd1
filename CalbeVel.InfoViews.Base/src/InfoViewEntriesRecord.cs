using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

using CalbeVel.Core;

namespace CalbeVel.InfoViews.Base
{
    /// <summary>
    /// A composite readonly/writable property view that maps to
    /// an InfoView field value
    /// </summary>
    internal sealed class InfoViewEntriesRecord : ICustomTypeDescriptor,
        IEditableObject, IDisposable, INotifyPropertyChanged
    {
        private IInfoEntry origin;

        /// <summary>
        /// the original entry
        /// </summary>
        public IInfoEntry Origin { get { return origin; } }

        private InfoViewSource owner;

        /// <summary>
        /// the InfoView owner
        /// </summary>
        public InfoViewSource Owner { get { return owner; } }

        /// <summary>
        /// Is the object been disposed
        /// </summary>
        public bool IsDisposed { get { return origin == null; } }

        /// <summary>
        /// Creates a new property set that reflects the entry
        /// </summary>
        /// <param name="entry">the original entry</param>
        /// <param name="owner">the owner</param>
        public InfoViewEntriesRecord(IInfoEntry entry, InfoViewSource owner)
        {
            // A null entry makes the record report IsDisposed from the start.
            origin = entry;
            this.owner = owner;
        }

        /// <summary>
        /// Gets the value for a field from the original entry
        /// Always use this method to query the data properties - 
        /// caching is somecimes happen here
        /// </summary>
        /// <param name="field">the field to get the value for</param>
        /// <returns>the field value</returns>
        public object GetFieldValue(InfoViewField field)
        {
            // Buffered edits take precedence, so a value set during an edit is read back before it
            // is committed. A buffered null is returned as null and does not fall through to the
            // owner.
            if (pendingUpdates != null)
            {
                object val = null;
                if (pendingUpdates.TryGetValue(field, out val))
                    return val;
            }

            return owner.GetFieldValue(field, this);
        }

        /// <summary>
        /// Gets a display-friendly value of the field
        /// </summary>
        /// <param name="field">a field to get display value</param>
        /// <returns>a display value of the field</returns>
        public object GetDisplayFieldValue(InfoViewField field)
        {
            var val = GetFieldValue(field);

            var displayField = field.ReferencedDisplayField;
            
            if (displayField != null)
            {
                var referencedField = field.ReferencedField;
                if (referencedField != null)
                {
                    // Only the first matching entry is used. If nothing matches, the raw value is
                    // returned unchanged. The lookup calls GetDisplayFieldValue on the matched
                    // entry, so a chain of references resolves to its final display value.
                    foreach (var referencedRecord in referencedField.Owner.FindEntries(referencedField, val, 1))
                    {
                        val = referencedRecord.GetDisplayFieldValue(displayField);
                        break;
                    }
                }
            }
            
            return val;
        }

        /// <summary>
        /// Sets the value for a field from the original entry
        /// Always use this method to change data properties - 
        /// caching is somecimes happen here
        /// </summary>
        /// <param name="field">the field to set the value for</param>
        /// <param name="value">the value to be set</param>
        public void SetFieldValue(InfoViewField field, object value)
        {
            // Outside an edit the value goes straight to the owner. Inside an edit, only the last
            // value set per field is kept until ApplyEdit or CancelEdit.
            if (!isEdited)
            {
                owner.SetFieldValue(this, field, value);
            }
            else
            {
                if (pendingUpdates == null)
                    pendingUpdates = new Dictionary<InfoViewField, object>();

                pendingUpdates[field] = value;
            }
            // Listeners are notified in both cases, so a buffered change is reported before it
            // reaches the owner.
            FirePropertyChanged(field.Name);
        }

        /// <summary>
        /// Determines whether this instance and another specified
        /// record object have the same value (a row in the DB)
        /// </summary>
        /// <param name="obj">the target object to compare to</param>
        /// <returns>True if the objects are equal</returns>
        public override bool Equals(object obj)
        {
            // A disposed record, having no entry, equals no other record.
            InfoViewEntriesRecord other = obj as InfoViewEntriesRecord;
            return other != null && !other.IsDisposed && !IsDisposed &&
                other.Origin.Equals(Origin) && other.Owner.Equals(Owner);
        }

        /// <summary>
        /// Returns the hash code for this object: the entry's, so records of the same row hash
        /// alike.
        /// </summary>
        /// <returns>The hash code for this object.</returns>
        public override int GetHashCode()
        {
            return IsDisposed ? 0 : origin.GetHashCode();
        }

        #region IEditableObject Members

        /// <summary>
        /// Is the data has been changed and could be rolled back
        /// </summary>
        private bool isEdited;

        /// <summary>
        /// Pending property updates
        /// </summary>
        private Dictionary<InfoViewField, object> pendingUpdates = null;

        /// <summary>
        /// Puts the object to Edit state, meaning that cancellation is possible
        /// </summary>
        public void BeginEdit()
        {
            // Edit state is entered only when the owner asks for buffering. Otherwise every set
            // writes through at once, and CancelEdit has nothing to roll back.
            if (Owner.NeedsEditBuffer)
              isEdited = true;
        }

        /// <summary>
        /// Cancels edit changes and exits from Edit state
        /// </summary>
        public void CancelEdit()
        {
            // fire property modification events
            if (pendingUpdates != null 
                && pendingUpdates.Count > 0)
            {
                // raise event for each property that is going to be cancelled
                // since events is a lazy initialized list, see who's interested
                // in our property change events
                System.ComponentModel.PropertyChangedEventHandler evh = null;
                if (events != null)
                   evh = (PropertyChangedEventHandler)events[EVENT_PROPERTYCHANGED];
                
                if (evh == null)
                    pendingUpdates.Clear();
                else
                {
                    // The keys are copied because Clear empties them. Clearing before notifying
                    // means a handler that reads the field gets the owner's stored value, not the
                    // cancelled one.
                    List<InfoViewField> props = new List<InfoViewField>(pendingUpdates.Keys);
                    pendingUpdates.Clear();
                    foreach (InfoViewField vf in props) {
                        evh.Invoke(this, new PropertyChangedEventArgs(vf.Name));
                    }
                }
            }
            isEdited = false;
        }

        /// <summary>
        /// Applies edit changes and exits from Edit state
        /// </summary>
        public void EndEdit()
        {
            // ApplyEdit leaves the edit state unchanged, so it can commit midway and keep
            // buffering. EndEdit commits and then leaves the edit state.
            ApplyEdit();
            isEdited = false;
        }

        /// <summary>
        /// Applies edits and exits from Edit state
        /// </summary>
        public void ApplyEdit()
        {
            if (pendingUpdates != null)
            {
                // All buffered fields go to the owner in one call. No change events are raised
                // here, because they were already raised when each value was set.
                owner.SetFieldValues(this, pendingUpdates);

                // The buffer is cleared only after the owner call returns, so a throwing call
                // leaves the pending values in place.
                pendingUpdates.Clear();
            }

        }
        #endregion

        #region ICustomTypeDescriptor Members

        AttributeCollection ICustomTypeDescriptor.GetAttributes()
        {
            return AttributeCollection.Empty;
        }

        /// <summary>
        /// Class names to be displayed
        /// </summary>
        /// <returns></returns>
        public string GetClassName()
        {
            // For an owner named "Orders" this gives "Orders:Entry".
            return Owner.Name + ":" + "Entry";
        }

        string ICustomTypeDescriptor.GetComponentName()
        {
            return GetClassName();
        }

        TypeConverter ICustomTypeDescriptor.GetConverter()
        {
            return null;
        }

        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
        {
            return null;
        }

        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
        {
            return null;
        }

        object ICustomTypeDescriptor.GetEditor(Type editorBaseType)
        {
            return null;
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents
            (Attribute[] attributes)
        {
            return EventDescriptorCollection.Empty;
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
        {
            return EventDescriptorCollection.Empty;
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties
            (Attribute[] attributes)
        {
            // Every record of the owner exposes the same owner-supplied property set. The
            // attribute filter is not applied.
            return Owner.GetRecordProperties();
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            return Owner.GetRecordProperties();
        }

        /// <summary>
        /// Property change events support
        /// </summary>
        static readonly object EVENT_PROPERTYCHANGED = new object();

        /// <summary>
        /// This list is created only when the first handler subscribes, so records nobody listens
        /// to allocate no list.
        /// </summary>
        private EventHandlerList events = null;

        /// <summary>
        /// Wire up for PropertyChanged event for all items.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { Events.AddHandler(EVENT_PROPERTYCHANGED, value); }
            remove { Events.RemoveHandler(EVENT_PROPERTYCHANGED, value); }
        }

        private EventHandlerList Events
        {
            get
            {
                if (events == null)
                    events = new EventHandlerList();

                return events;
            }
        }

        /// <summary>
        /// Fires a property modification event
        /// </summary>
        /// <param name="name">the property that has changed</param>
        private void FirePropertyChanged(string name)
        {
            // If no handler was ever added, there is nothing to raise.
            if (events == null)
                return;

            // allow anyone to listen
            PropertyChangedEventHandler evh =
                    (PropertyChangedEventHandler)events[EVENT_PROPERTYCHANGED];
            if (evh != null)
            {
                evh.Invoke(this, new PropertyChangedEventArgs(name));
            }
        }

        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
        {
            // Property descriptors receive this record as the component that holds the values.
            return this;
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // A null origin marks the record as disposed, so a second call does nothing. Owner is
            // null afterwards, so calls that reach the owner need a live record.
            if (origin != null)
            {
                origin.Dispose();
                origin = null;
                owner = null;
            }
        }

        #endregion
    }
}
