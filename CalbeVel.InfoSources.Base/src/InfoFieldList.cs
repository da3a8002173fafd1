/*
 * Defines event arguments through which a handler supplies the enumeration items of a field, and a
 * list of fields owned by an info source. The nested container holds fields by their interface
 * type and implements IInfoFieldList, apart from the owned list.
 */
#region using directives

using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;

using CalbeVel.Core;

#endregion

namespace CalbeVel.InfoSources.Base
{
	#region public class GetInfoFieldEnumValuesArgs : EventArgs

	public class GetInfoFieldEnumValuesArgs : EventArgs
	{
		/// <summary>
		/// A public field that starts as null until a handler assigns a sequence of items.
		/// </summary>
		public IEnumerable<IInfoFieldEnumItem> Items;
	}
	#endregion

	public class InfoFieldList : InfoSourceOwnedListOf<InfoField>
	{
		public InfoFieldList (InfoSource owner) : 
			base (owner)
		{
		}

		public class InterfaceContainer : CalbeVel.Core.Container<IInfoField>, IInfoFieldList
		{
			public InterfaceContainer ()
			{
			}
		}
	}
}
