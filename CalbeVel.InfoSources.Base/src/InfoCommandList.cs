/*
 * Defines the event arguments for running an info command and a list of commands owned by an info
 * source. The arguments take the current item, its entry and an execution value once, at
 * construction, and expose them read-only. The nested container holds commands by their interface
 * type and implements IInfoCommandList, apart from the owned list.
 */
#region using directives

using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;
using System.Drawing.Design;

using CalbeVel.InfoSources;
using CalbeVel.Core;

#endregion

namespace CalbeVel.InfoSources.Base
{
	#region public class InfoCommandExecArgs : EventArgs

	public class InfoCommandExecArgs : EventArgs
	{
		object			curItem;
		IInfoEntry 		curEntry;
		InfoCommand.Execution exec;

		/// <summary>
		/// Values are stored exactly as passed, so a null argument comes back as null from its
		/// property.
		/// </summary>
		public InfoCommandExecArgs (object curItem, IInfoEntry curEntry, InfoCommand.Execution exec)
		{
			this.curItem = curItem;
			this.curEntry = curEntry;
			this.exec = exec;
		}

		public object CurrentItem {
			get { return this.curItem; }
		}

		public IInfoEntry CurrentEntry {
			get { return this.curEntry; }
		}

		public InfoCommand.Execution Execution {
			get { return this.exec; }
		}
	}
	#endregion

	public class InfoCommandList : InfoSourceOwnedListOf<InfoCommand>
	{
		/// <summary>
		/// Passes the owning source straight to the base list.
		/// </summary>
		public InfoCommandList (InfoSource owner) : 
			base (owner)
		{
		}

		public class InterfaceContainer : CalbeVel.Core.Container<IInfoCommand>, IInfoCommandList
		{
			public InterfaceContainer ()
			{
			}
		}
	}
}
