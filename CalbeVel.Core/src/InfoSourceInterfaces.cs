using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace CalbeVel.Core
{
	/// <summary>
	/// A data source as the views see it: its description, its nested sources, fields and
	/// commands, and its records, whose values travel as streams packed by FieldDataPacker.
	/// </summary>
	public interface IInfoSource
	{
		string GetName();
		string GetTitle();
		bool GetIsDummy();
		/// <summary>
		/// -1 means no limit.
		/// </summary>
		int GetMaxEntryCount();
		string GetListDoubleClickCommandName();
		bool GetAllowsInplaceEdit();
		bool GetNeedsEditBuffer();
		bool GetSupportsSorting();
		IInfoSourceList GetChildSources();
		IInfoFieldList GetFields();
		IInfoCommandList GetCommands();
		/// <summary>
		/// Null names mean no filter or no sort; names and values are parallel arrays.
		/// </summary>
		IInfoEntries GetEntries( int maxCount, string[] filterFieldNames, object[] filterValues,
			string[] sortFieldNames, ListSortDirection[] sortFieldDirections );
		void SetCallbacks( IInfoSourceSetCallbacksArgs args );
		IImage GetIcon( IInfoSourceGetIconArgs args );
		IExecutionControl ExecuteCommand( IExecuteCommandArgs args );
		bool[] CheckCommandsEnabled( IInfoEntry currentEntry, string[] commandNames );
		/// <summary>
		/// Null field names mean every field of the source.
		/// </summary>
		Stream GetData( IInfoEntry entry, string[] fieldNames );
		void SetData( IInfoEntry entry, string[] fieldNames, Stream data );
	}

	public interface IInfoSourceList : IEnumerable<IInfoSource>
	{
	}

	public interface IInfoFieldList : IEnumerable<IInfoField>
	{
	}

	public interface IInfoCommandList : IEnumerable<IInfoCommand>
	{
	}

	public interface IInfoField
	{
		string GetName();
		string GetTitle();
		bool GetIsReadOnly();
		bool GetIsGridVisible();
		bool GetIsEnum();
		/// <summary>
		/// May return null when the field has no predefined values.
		/// </summary>
		IEnumerable<IInfoFieldEnumItem> GetEnumValues();
		/// <summary>
		/// Null for a field with no data type.
		/// </summary>
		IDataType GetType();
		int GetOrder();
		int GetEditGroupOrder();
		IInfoFieldGroup GetEditGroup();
		string GetReferencedInfoSourceName();
		string GetReferencedFieldName();
		string GetReferencedDisplayFieldName();
	}

	public interface IInfoFieldGroup
	{
		string GetName();
		string GetTitle();
		string GetComment();
		int GetOrder();
	}

	public interface IInfoFieldEnumItem
	{
		string GetTitle();
		object GetValue();
	}

	public interface IInfoCommand
	{
		string GetName();
		string GetTitle();
		string GetComment();
		int GetOrder();
		CommandEnablingStrategy GetEnablingStrategy();
		CommandCallMethod GetPreferredCallMethod();
		IImage GetIcon( IInfoCommandGetIconArgs args );
	}

	/// <summary>
	/// A record of a source. The views dispose the entries they no longer need.
	/// </summary>
	public interface IInfoEntry : IDisposable
	{
	}

	public interface IInfoEntries : IEnumerable<IInfoEntry>
	{
		int GetCount();
		IInfoEntry GetItem( int index );
		/// <summary>
		/// -1 when the entry is not in this set.
		/// </summary>
		int IndexOf( IInfoEntry entry );
		/// <summary>
		/// Null position starts before the first entry.
		/// </summary>
		IInfoSourceEnumerator GetEnumerator( IInfoEntry position );
		Stream GetData( IInfoEntriesGetDataArgs args );
	}

	public interface IInfoSourceEnumerator : IEnumerator<IInfoEntry>
	{
		/// <summary>
		/// Moves by steps in either direction and returns the steps actually taken.
		/// </summary>
		int MoveNext( int steps );
	}

	public interface IInfoEntriesGetDataArgs
	{
		/// <summary>
		/// Null begin means the first entry, null end the last one.
		/// </summary>
		IInfoEntry GetBegin();
		IInfoEntry GetEnd();
		string[] GetFieldNames();
	}

	/// <summary>
	/// What a source tells the views that registered through SetCallbacks.
	/// </summary>
	public interface IInfoSourceCallbacks
	{
		/// <summary>
		/// A null entry means the whole source.
		/// </summary>
		void OnSourceRefreshed( IInfoEntry entry );
		void BeginEntryEdit( IInfoEntry entry );
		void BeginEntryCreate( IInfoEntry entry );
	}

	public interface IInfoSourceSetCallbacksArgs
	{
		SourceSetCallbacksActionKind GetAction();
		IInfoSourceCallbacks GetCallbacks();
	}

	public interface IInfoSourceGetIconArgs
	{
		int GetHSize();
		int GetVSize();
		IconStyle GetStyle();
	}

	public interface IInfoCommandGetIconArgs
	{
		int GetHSize();
		int GetVSize();
		IconStyle GetStyle();
	}

	public interface IExecuteCommandArgs
	{
		IInfoCommand GetCommand();
		IInfoEntry GetCurrentEntry();
	}

	/// <summary>
	/// One run of a command: Execute does the work, the rest report on it while it runs.
	/// </summary>
	public interface IExecutionControl
	{
		void Execute();
		void Cancel();
		string GetExecutionMessage();
		/// <summary>
		/// The done fraction, 0 to 1; negative while nothing is reported.
		/// </summary>
		float GetExecutionProgress();
		string GetExecutionProgressMessage();
		void GetExecutionProgressAndMessage( out float progress, out string message );
	}

	public interface IImage
	{
		string GetUid();
		Stream GetData();
	}
}
