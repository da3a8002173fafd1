/*
 * Adapts an InfoViewField into a PropertyDescriptor over InfoViewEntriesRecord components. Fields
 * that reference a display field are fixed at construction as read-only, typed by that field's
 * EffectiveType. Other fields fill their read-only state and type lazily from the field on first
 * access. Reads pick display or plain values from the cached flag, and writes notify value-changed
 * listeners.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;

namespace CalbeVel.InfoViews.Base
{
    sealed class InfoFieldPropertyDescriptor : PropertyDescriptor
    {
        InfoViewField field;
        Type type; /*generated lazily*/
        bool? isReadOnly; /* generated lazily */

        internal InfoFieldPropertyDescriptor(InfoViewField field) : base(field.Name, null)
        {
            this.field = field;
            if (field.ReferencedDisplayField != null)
            {
                isReadOnly = true;
                type = field.ReferencedDisplayField.EffectiveType;
            }

        }

        public override bool CanResetValue(object component) { throw new NotSupportedException("!"); }
        /// <summary>
        /// Equality and hashing follow the wrapped field, so descriptors built for the same field
        /// match.
        /// </summary>
        public override bool Equals(object other) { return other is InfoFieldPropertyDescriptor && ((InfoFieldPropertyDescriptor)other).field.Equals(field); }
        public int Order { get { return field.Order; } }
        public override int GetHashCode() { return field.GetHashCode(); }
        public override object GetValue(object component)
        {
            InfoViewEntriesRecord rec = (InfoViewEntriesRecord)component;
            // Reads only the cached flag: until IsReadOnly is first queried, a field without a
            // referenced display field returns GetFieldValue.
            if (isReadOnly.HasValue && isReadOnly.Value)
                return rec.GetDisplayFieldValue(field);
            else
                return rec.GetFieldValue(field);
        }
        public override void ResetValue(object component) { throw new NotSupportedException("!"); }
        public override void SetValue(object component, object value)
        {
            Debug.Assert(!IsReadOnly);
            InfoViewEntriesRecord rec = (InfoViewEntriesRecord)component;
            rec.SetFieldValue(field, value);
            // Raises the descriptor's value-changed event for handlers registered through
            // AddValueChanged.
            OnValueChanged(component, EventArgs.Empty);
        }
        public override bool ShouldSerializeValue(object component) { return false; }
        public override Type ComponentType { get { return null; } }
        public override bool IsBrowsable { get { return true; } }
        public override bool IsReadOnly { get { if (!isReadOnly.HasValue) isReadOnly = field.IsReadOnly; return isReadOnly.Value; } }
        public override Type PropertyType { get { if (type == null) type = field.DisplayType; return type; } }
    }
}
