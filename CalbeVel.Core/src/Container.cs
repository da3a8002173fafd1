using System.Collections.Generic;

namespace CalbeVel.Core
{
	/// <summary>
	/// The list behind the interface containers that sources hand to their views.
	/// </summary>
	public class Container<T> : List<T>
	{
	}

	/// <summary>
	/// One shared instance of T, made on first use.
	/// </summary>
	public static class SimpleSigleton<T> where T : new()
	{
		public static readonly T Instance = new T();
	}

	public class InfoFieldEnumItem : IInfoFieldEnumItem
	{
		public string Title { get; set; }
		public object Value { get; set; }

		string IInfoFieldEnumItem.GetTitle()
		{
			return Title;
		}

		object IInfoFieldEnumItem.GetValue()
		{
			return Value;
		}
	}
}
