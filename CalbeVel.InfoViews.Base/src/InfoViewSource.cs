/*
 * Wraps an IInfoSource as one node in a tree of view sources, registering itself as that source's
 * callback receiver as soon as it is constructed. Fields, edit groups, commands and child nodes
 * are wrapped lazily on first access and cached from then on. Field values travel to and from the
 * source as packed streams keyed by field name. Callbacks from the source are turned into events
 * raised through RootParent on the main thread, and name lookups search downward through children
 * before climbing to the parent. Dispose unregisters the callbacks and disposes the child nodes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using CalbeVel.Core;
using System.IO;
using CalbeVel.Core.Helpers;
using System.ComponentModel;
using System.Collections;

namespace CalbeVel.InfoViews.Base
{
	/// <summary>
	/// Carries the entry handed to OnCreateEntry and OnEditEntry handlers; since it is a struct,
	/// each handler receives its own copy.
	/// </summary>
	public struct EntryEditEventArgs
	{
		private InfoViewEntry _entry;
		public InfoViewEntry Entry { get { return _entry; } set { _entry = value; } }
	}

	public class InfoViewSource : BaseInfoViewEntity, IInfoSourceCallbacks, IDisposable, IIconedObject
	{
		private IInfoSource source;
		private InfoViewSource parent;
		/// <summary>
		/// Holds the handlers for all three events, each keyed by a static object; every access to
		/// it is made under a lock on this list.
		/// </summary>
		private EventHandlerList events;

		/// <summary>
		/// Constructor for a node with no parent: parent stays null, so the upward step in
		/// RecursiveFindInfoSource stops here.
		/// </summary>
		protected InfoViewSource(IInfoSource source, IVisualSettingsAccessor visualSettings)
			: base(source.GetName(), visualSettings)
		{
			this.source = source;
			Init();
		}
		/// <summary>
		/// Used by NestedSources to wrap each child source, which links the child to this node for
		/// upward searches.
		/// </summary>
		protected internal InfoViewSource(InfoViewSource parent, IInfoSource source)
			: base(source.GetName(), parent)
		{
			this.parent = parent;
			this.source = source;
			Init();
		}

		/// <summary>
		/// Registers this object as the source's callbacks; Dispose sends the matching Remove with
		/// the same object.
		/// </summary>
		private void Init()
		{
			this.events = new EventHandlerList();
			InfoSourceSetCallbacksArgs sargs = new InfoSourceSetCallbacksArgs();
			sargs.Action = SourceSetCallbacksActionKind.Add;
			sargs.Callbacks = this;
			source.SetCallbacks(sargs);
		}

		internal InfoViewSource Parent { get { return parent; } }
		/// <summary>
		/// Walks up the Parent chain one level per call, so a node whose Parent is null must have
		/// this overridden or the getter dereferences null.
		/// </summary>
		protected internal virtual RootInfoViewSource RootParent { get { return Parent.RootParent; } }

		public string Title { get { return source.GetTitle(); } }
		public bool IsDummy { get { return source.GetIsDummy(); } }
		public int MaxEntryCount { get { return source.GetMaxEntryCount(); } }

		#region Фичи вида источника и настроек

		private bool? needsEditBuffer = null;
		/// <summary>
		/// Asks the source only once and caches the answer, including false, thanks to the nullable
		/// backing field.
		/// </summary>
		public bool NeedsEditBuffer { get { if (!needsEditBuffer.HasValue) needsEditBuffer = source.GetNeedsEditBuffer(); return needsEditBuffer.Value; } }

		private bool? supportsSorting = null;
		public bool SupportsSorting { get { if (!supportsSorting.HasValue) supportsSorting = source.GetSupportsSorting(); return supportsSorting.Value; } }

		protected EventHandlerList Events { get { return events; } }

		#endregion

		#region Поля и группы редактирования

		List<InfoViewField> fields = null;
		List<InfoViewFieldGroup> editGroups = null;
		/// <summary>
		/// Builds both lists in one pass: fields are kept sorted by Order through insertion, and
		/// groups are merged by name so that fields sharing a group name share one
		/// InfoViewFieldGroup. On equal orders the scan does not break, so a later field goes after
		/// earlier ones with the same order. For example, orders 5, 2, 5 become [2, 5, 5] and are
		/// then renumbered 0, 1, 2.
		/// </summary>
		private void EnsureFieldsAndGroups()
		{
			fields = new List<InfoViewField>();
			var groups = new Dictionary<string, InfoViewFieldGroup>();
			int maxOrder = -1;
			bool needsRenumbering = false;
			foreach (IInfoField f in source.GetFields())
			{
				InfoViewField vf = new InfoViewField(this, f);
				IInfoFieldGroup g = f.GetEditGroup();
				if (g != null)
				{
					InfoViewFieldGroup vg = null;
					string gname = g.GetName();
					if (!groups.TryGetValue(gname, out vg))
					{
						vg = new InfoViewFieldGroup(this, g);
						groups[gname] = vg;
					}
					vf.SetEditGroup(vg);
					vg.AddField(vf);
				}
				int forder = vf.Order;
				if (forder > maxOrder) maxOrder = forder;
				int insIndex;
				for (insIndex = 0; insIndex < fields.Count; insIndex++)
				{
					int existingOrder = fields[insIndex].Order;
					if (existingOrder == forder) needsRenumbering = true;
					else if (fields[insIndex].Order > forder) { break; }
				}
				fields.Insert(insIndex, vf);
			}
			// Renumbering is needed on duplicate orders or when the largest order is not below the
			// count; orders 0, 1, 2 for three fields are kept, but 1, 2, 3 become 0, 1, 2.
			if (needsRenumbering || maxOrder >= (fields.Count))
				for (int i = 0; i < fields.Count; i++)
					fields[i].Order = i;
			editGroups = new List<InfoViewFieldGroup>();
			editGroups.AddRange(groups.Values);
			// Groups are ordered by their own Order, not by the position of their fields.
			editGroups.Sort((x, y) => { return x.Order - y.Order; });
        }

		List<InfoViewSource> sources = null;
		/// <summary>
		/// Child wrappers are created on first access, and each one registers its own callbacks
		/// with its source in Init.
		/// </summary>
		public IEnumerable<InfoViewSource> NestedSources
		{
			get
			{
				if (sources == null)
				{
					sources = new List<InfoViewSource>();
					foreach (IInfoSource s in source.GetChildSources())
						sources.Add(new InfoViewSource(this, s));
				}
				return sources;
			}
		}

		/// <summary>
		/// Both getters trigger the same builder, so the first access to either one fills both
		/// lists.
		/// </summary>
		public IEnumerable<InfoViewField> Fields { get { if (fields == null) EnsureFieldsAndGroups(); return fields; } }
		public IEnumerable<InfoViewFieldGroup> EditFieldGroups { get { if (editGroups == null) EnsureFieldsAndGroups(); return editGroups; } }
		
		/// <summary>
		/// Linear scan that returns the first field whose name matches by ordinal, case-sensitive
		/// comparison, or null.
		/// </summary>
		public InfoViewField FieldByName(string name)
		{
			foreach (var fld in Fields) { if (fld.Name == name) return fld; }
			return null;
		}

		#endregion 

		#region Команды

		List<InfoViewCommand> commands = null;
		public IEnumerable<InfoViewCommand> Commands
		{
			get
			{
				if (commands == null)
				{
					commands = new List<InfoViewCommand>();
					foreach (IInfoCommand c in source.GetCommands())
						commands.Add(new InfoViewCommand(this, c));
					commands.Sort((x, y) => { return x.Order - y.Order; });
				}
				return commands;
			}
        }

		internal IInfoEntries GetNewEntries(InfoSourceGetEntriesArgs args)
		{
			return source.GetEntries(args.MaxCount, args.GetFilterFieldNames(), args.GetFilterValues(), args.GetSortFieldNames(), args.GetSortFieldDirections()); 			
		}

		public InfoViewCommand CommandByName(string name)
		{
			foreach (InfoViewCommand c in Commands)
				if (c.Name == name) return c;
			return null;
		}
		/// <summary>
		/// This is an iterator, so the source is queried only when the result is enumerated.
		/// Reading Commands first guarantees that the commands field is filled before its Count is
		/// used. The results follow the sorted command order, and a null current entry is passed to
		/// the source as null.
		/// </summary>
		public IEnumerable<bool> CheckCommandsEnabled(InfoViewEntry currentEntry)
		{
			IEnumerable<InfoViewCommand> allCommands = Commands;
			if (commands.Count == 0) yield break;
			
			string[] commandNames = new string[commands.Count];
			int index = 0;
			foreach (var cmd in allCommands) 
				commandNames[index++] = cmd.Name;
			bool[] results = source.CheckCommandsEnabled(currentEntry == null ? null : currentEntry.Origin, commandNames);
			foreach (var result in results) 
				yield return result;
		}

		#endregion

		#region Получение записей данных и извлечение из них значений

		private InfoViewEntries GetInternalEntries()
		{
			return new InfoViewEntries(this);
		}

		public System.Collections.IEnumerable GetBindingSource()
		{
			return GetInternalEntries();
        }

		/// <summary>
		/// Deferred: the query with one equality filter runs on first enumeration, and the using
		/// block disposes the source enumerator even when the caller stops early.
		/// </summary>
		internal IEnumerable<InfoViewEntriesRecord> FindEntries(InfoViewField field, object value, int maxCount)
		{
			Debug.Assert(field.Owner == this);
			InfoSourceGetEntriesArgs args = new InfoSourceGetEntriesArgs();
			args.MaxCount = maxCount;
			args.Filters.Add(new InfoSourceGetEntriesArgs.FieldFilter() {FieldName = field.Name, Value = value}); 
			using(IEnumerator<IInfoEntry> entries = GetNewEntries(args).GetEnumerator())
				while (entries.MoveNext()) 
					yield return new InfoViewEntriesRecord(entries.Current, this);
		}

		/// <summary>
		/// Opens a fresh entries view and wraps only its first record; an empty source gives null.
		/// </summary>
		public InfoViewEntry GetFirstEntry()
		{
			foreach (InfoViewEntriesRecord entry in GetInternalEntries())
			{
				return new InfoViewEntry(this, entry);
			}
			return null;
		}

		private static IEnumerable<IDataType> GetIDataTypeEnumerable(IEnumerable<InfoViewField> fields)
		{
			foreach (InfoViewField field in fields) yield return field.Type;
		}

		/// <summary>
		/// Requests a stream holding just this field for the entry, then unpacks the first value
		/// using the field's type.
		/// </summary>
		internal virtual object GetFieldValue(InfoViewField field, InfoViewEntriesRecord entry)
		{
			Debug.Assert(!entry.IsDisposed && entry.Owner == this);
			Stream result = source.GetData(entry.Origin, new string[] { field.Name });
			FieldDataUnpacker unp = new FieldDataUnpacker(field.Type);
			return unp.UnpackFirst(result);
		}

		/// <summary>
		/// An empty update returns without calling the source. Names, packer types and values all
		/// come from enumerating the same dictionary, whose Keys and Values follow matching order,
		/// so name i lines up with packed value i.
		/// </summary>
		internal virtual void SetFieldValues(InfoViewEntriesRecord entry, Dictionary<InfoViewField, object> fieldUpdates)
		{
			Debug.Assert(!entry.IsDisposed && entry.Owner == this);
			if (fieldUpdates.Count == 0) return;
			string[] updatesNames = new string[fieldUpdates.Count];
			int uIndex = 0;
			foreach (InfoViewField field in fieldUpdates.Keys)
			{
				updatesNames[uIndex] = field.Name;
				uIndex++;
			}
			FieldDataPacker pack = new FieldDataPacker(GetIDataTypeEnumerable(fieldUpdates.Keys));
			MemoryStream resStream = new MemoryStream();
			pack.Pack(resStream, fieldUpdates.Values.GetEnumerator());
			// Rewinds the stream after packing so the source reads it from the start.
			resStream.Seek(0, SeekOrigin.Begin); 
			source.SetData(entry.Origin, updatesNames, resStream);
		}

		internal virtual void SetFieldValue(InfoViewEntriesRecord entry, InfoViewField field, object value)
		{
			Debug.Assert(!entry.IsDisposed && entry.Owner == this);
			FieldDataPacker pack = new FieldDataPacker(field.Type);
			MemoryStream resStream = new MemoryStream();
			pack.PackFirst(resStream, value);
			resStream.Seek(0, SeekOrigin.Begin);
			source.SetData(entry.Origin, new string[] { field.Name }, resStream);
		}
		#endregion

		/// <summary>
		/// The binding item must be the InfoViewEntriesRecord produced by GetBindingSource; any
		/// other type fails the cast.
		/// </summary>
		public InfoViewEntry ExtractEntry(object bindingListEntry)
		{
			if (bindingListEntry == null) return null;
			else
			{
				return new InfoViewEntry(this, (InfoViewEntriesRecord)bindingListEntry);
			}
		}

		/// <summary>
		/// Combines the two flags into one of four styles: disabled plus highlighted gives
		/// DisabledSelected, and neither flag gives Normal.
		/// </summary>
		private IImage GetIImage(int hSize, int vSize, bool disabled, bool highlighted)
		{
			InfoSourceGetIconArgs args = new InfoSourceGetIconArgs();
			args.HSize = hSize;
			args.VSize = vSize;
			if (disabled)
			{
				if (highlighted) args.Style = IconStyle.DisabledSelected;
				else args.Style = IconStyle.Disabled;
			} else
			{
				if (highlighted) args.Style = IconStyle.Selected;
				else args.Style = IconStyle.Normal;
			}
			return source.GetIcon(args);
		}

		/// <summary>
		/// The source returns an IImage, and the root node turns it into a stream.
		/// </summary>
		public Stream GetIconStream(int hSize, int vSize, bool disabled, bool highlighted)
		{
			return RootParent.ExtractIImage(GetIImage(hSize, vSize, disabled, highlighted));
		}

		PropertyDescriptorCollection itemProperties = null;

		/// <summary>
		/// Built once from fields that are grid-visible at that moment; later changes to
		/// IsGridVisible are not picked up.
		/// </summary>
		protected internal virtual PropertyDescriptorCollection GetRecordProperties()
		{
			if (itemProperties == null)
			{
				List<InfoFieldPropertyDescriptor> ifpds = new List<InfoFieldPropertyDescriptor>();
				foreach (var field in Fields)
				{
					if (field.IsGridVisible)
						ifpds.Add(new InfoFieldPropertyDescriptor(field));
				}
				itemProperties = new PropertyDescriptorCollection(ifpds.ToArray());
			}
			return itemProperties;
		}

		#region Выполнение команд

		/// <summary>
		/// Passes the raw entry behind the current view entry, then hands the returned control
		/// object to the root node with the inverse of post.
		/// </summary>
		internal void ExecuteCommand(IInfoCommand command, InfoViewCommand.ExecutionArgs args, bool post)
		{
			ExecuteCommandArgs eargs = new ExecuteCommandArgs();
			eargs.Command = command;
			if (args.CurrentEntry != null) eargs.CurrentEntry = args.CurrentEntry.Origin;
			IExecutionControl ecnt = source.ExecuteCommand(eargs);
			RootParent.ExecAsyncCall(ecnt, !post);
        }

		/// <summary>
		/// A source without a double-click command does nothing, while a name that matches no
		/// command throws ArgumentException.
		/// </summary>
		public  void ExecuteListDoubleClick(InfoViewCommand.ExecutionArgs args)
		{
			string commandName = source.GetListDoubleClickCommandName();
			if (string.IsNullOrEmpty(commandName)) return;
			InfoViewCommand command = CommandByName(commandName);
			if (command == null) throw new ArgumentException(string.Format("Unknown command name: '{0}'", commandName));
			command.Execute(args);
		}

		#endregion

		#region Поиск источников вниз-вверх

		/// <summary>
		/// Checks this node, then each child subtree except the one named by except, then climbs to
		/// the parent, passing itself as except so its subtree is not searched twice. Children
		/// search with findInParent false, so they never climb. Searching through NestedSources
		/// creates child wrappers as it goes.
		/// </summary>
		private InfoViewSource RecursiveFindInfoSource(string name, InfoViewSource except, bool findInParent)
		{
			if (this.Name == name) return this;
			else
			{
				foreach (InfoViewSource subSource in NestedSources)
				{
					if (subSource == except) { }
					else
					{
						InfoViewSource res = subSource.RecursiveFindInfoSource(name, null, false);
						if (res != null) return res;
					}
				}
				if (findInParent && parent != null) return parent.RecursiveFindInfoSource(name, this, true);
				else return null;
			}
		}

		/// <summary>
		/// A null or empty name returns null without searching.
		/// </summary>
		internal InfoViewSource FindInfoSourceByName(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			else return RecursiveFindInfoSource(name, null, true);
		}

		#endregion

		#region Реализация IInfoSourceCallbacks

		private static readonly object EVENT_EVERYTHING_REFRESHED = new object();

		public event EventHandler OnEverythingRefreshed
		{
			add { lock (Events) Events.AddHandler(EVENT_EVERYTHING_REFRESHED, value); }
			remove { lock (Events) Events.RemoveHandler(EVENT_EVERYTHING_REFRESHED, value); }
		}

		/// <summary>
		/// Both branches do the same thing: a whole refresh (null entry) and a single-entry refresh
		/// both raise OnEverythingRefreshed. The handler is read under the lock but invoked outside
		/// it, on the main thread.
		/// </summary>
		void IInfoSourceCallbacks.OnSourceRefreshed(IInfoEntry entry)
		{
			if (entry == null)
			{
				EventHandler handler = null;
				lock (Events)
					handler = (EventHandler)Events[EVENT_EVERYTHING_REFRESHED];
				if (handler != null) RootParent.ExecInMainThread(delegate
				{
					handler(this, EventArgs.Empty);
				}, true);
			} else 
			{
				EventHandler handler = null;
				lock (Events)
					handler = (EventHandler)Events[EVENT_EVERYTHING_REFRESHED];
				if (handler != null) RootParent.ExecInMainThread(delegate
				{
					handler(this, EventArgs.Empty);
				}, true);
			}
		}

		private static readonly object EVENT_CREATEENTRY = new object();
		public event EntryEditEventHandler OnCreateEntry
		{
			add { lock (Events) Events.AddHandler(EVENT_CREATEENTRY, value); }
			remove { lock (Events) Events.RemoveHandler(EVENT_CREATEENTRY, value); }
		}

		private static readonly object EVENT_EDITENTRY = new object();
		public event EntryEditEventHandler OnEditEntry
		{
			add { lock (Events) Events.AddHandler(EVENT_EDITENTRY, value); }
			remove { lock (Events) Events.RemoveHandler(EVENT_EDITENTRY, value); }
		}

		/// <summary>
		/// The raw entry is wrapped only when a handler exists; the wrapped entry is built on the
		/// calling thread, and the handler runs on the main thread.
		/// </summary>
		void IInfoSourceCallbacks.BeginEntryEdit(IInfoEntry entry)
		{
			EntryEditEventHandler handler = null;
			lock (Events)
				handler = (EntryEditEventHandler)Events[EVENT_EDITENTRY];
			if (handler != null)
			{
				EntryEditEventArgs evargs = new EntryEditEventArgs();
				InfoViewEntriesRecord recEntry = new InfoViewEntriesRecord(entry, this);
				evargs.Entry = new InfoViewEntry(this, recEntry);
				RootParent.ExecInMainThread(delegate
				{
					handler(this, evargs);
				}, true);
			}
		}

		void IInfoSourceCallbacks.BeginEntryCreate(IInfoEntry entry)
		{
			EntryEditEventHandler handler = null;
			lock (Events)
				handler = (EntryEditEventHandler)Events[EVENT_CREATEENTRY];
			if (handler != null)
			{
				EntryEditEventArgs evargs = new EntryEditEventArgs();
				InfoViewEntriesRecord recEntry = new InfoViewEntriesRecord(entry, this);
				evargs.Entry = new InfoViewEntry(this, recEntry);
				RootParent.ExecInMainThread(delegate
				{
					handler(this, evargs);
				}, true);
			}
		}

		#endregion

		#region Корректное освобождение ресурсов

		/// <summary>
		/// Unregisters first so the source stops calling back during teardown, then disposes child
		/// nodes recursively. Because source is set to null, members that use it afterwards throw
		/// NullReferenceException.
		/// </summary>
		public void Dispose()
		{
			InfoSourceSetCallbacksArgs sargs = new InfoSourceSetCallbacksArgs();
			sargs.Action = SourceSetCallbacksActionKind.Remove;
			sargs.Callbacks = this;
			source.SetCallbacks(sargs);

			if (sources != null)
			{
				foreach (InfoViewSource subView in sources) subView.Dispose();
				sources.Clear();
			}
			source = null;

			if (fields != null)
			{
				fields.Clear();
				fields = null;
			}
			if (events != null)
			{
				events.Dispose();
				events = null;
			}
        }
		#endregion
	}
}
