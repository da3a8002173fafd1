using System;

namespace CalbeVel.Core
{
	/// <summary>
	/// Describes the values of a field. Its kind is told by which description it implements.
	/// </summary>
	public interface IDataType
	{
		string GetFormat();
	}

	public interface IIntDataDesc : IDataType
	{
		int GetMinimum();
		int GetMaximum();
	}

	public interface IFloatDataDesc : IDataType
	{
		double GetMinimum();
		double GetMaximum();
	}

	public interface IDateTimeDataDesc : IDataType
	{
		DateTime GetMinimum();
		DateTime GetMaximum();
	}

	public interface IBoolDataDesc : IDataType
	{
	}

	/// <summary>
	/// Strings, and enumerations, whose values travel as their names.
	/// </summary>
	public interface IStringDataDesc : IDataType
	{
		/// <summary>
		/// -1 means no fixed length.
		/// </summary>
		int GetLength();
	}

	public enum IconStyle
	{
		Normal,
		Disabled,
		DisabledSelected,
		AddTopLeft,
		Selected
	}

	public enum CommandStereotype
	{
		Undefined
	}

	public enum CommandEnablingStrategy
	{
		Enabled,
		Disabled,
		EnabledIfCurrentRecordExists,
		EnabledIfRecordsExists,
		CheckCurrentRecord
	}

	public enum CommandCallMethod
	{
		Submenu,
		StaticCall
	}

	public enum SourceSetCallbacksActionKind
	{
		Add,
		Remove
	}
}
