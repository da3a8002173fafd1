/*
 * Argument holders for the Core source and command calls. Each keeps its values in settable
 * properties and implements the matching args interface explicitly, so its getters return those
 * properties unchanged. A caller fills the properties and passes the object to SetCallbacks,
 * GetIcon, IInfoCommand.GetIcon or ExecuteCommand. Nothing is checked, so nulls and any sizes pass
 * straight through.
 */
namespace CalbeVel.Core.Helpers
{
	/// <summary>
	/// Adds or removes a view's callbacks on a source.
	/// </summary>
	public class InfoSourceSetCallbacksArgs : IInfoSourceSetCallbacksArgs
	{
		/// <summary>
		/// Decides what the source does with Callbacks; left unset it is Add, the enum's first
		/// member.
		/// </summary>
		public SourceSetCallbacksActionKind Action { get; set; }
		public IInfoSourceCallbacks Callbacks { get; set; }

		SourceSetCallbacksActionKind IInfoSourceSetCallbacksArgs.GetAction()
		{
			return Action;
		}

		IInfoSourceCallbacks IInfoSourceSetCallbacksArgs.GetCallbacks()
		{
			return Callbacks;
		}
	}

	public class InfoSourceGetIconArgs : IInfoSourceGetIconArgs
	{
		public int HSize { get; set; }
		public int VSize { get; set; }
		public IconStyle Style { get; set; }

		int IInfoSourceGetIconArgs.GetHSize()
		{
			return HSize;
		}

		int IInfoSourceGetIconArgs.GetVSize()
		{
			return VSize;
		}

		IconStyle IInfoSourceGetIconArgs.GetStyle()
		{
			return Style;
		}
	}

	public class InfoCommandGetIconArgs : IInfoCommandGetIconArgs
	{
		public int HSize { get; set; }
		public int VSize { get; set; }
		public IconStyle Style { get; set; }

		int IInfoCommandGetIconArgs.GetHSize()
		{
			return HSize;
		}

		int IInfoCommandGetIconArgs.GetVSize()
		{
			return VSize;
		}

		IconStyle IInfoCommandGetIconArgs.GetStyle()
		{
			return Style;
		}
	}

	/// <summary>
	/// The command to run and the entry it runs on, which may be null.
	/// </summary>
	public class ExecuteCommandArgs : IExecuteCommandArgs
	{
		public IInfoCommand Command { get; set; }
		public IInfoEntry CurrentEntry { get; set; }

		IInfoCommand IExecuteCommandArgs.GetCommand()
		{
			return Command;
		}

		IInfoEntry IExecuteCommandArgs.GetCurrentEntry()
		{
			return CurrentEntry;
		}
	}
}
