/*
 * Base class for design-time extensions. Derived classes register actions through AddAction, and
 * Actions exposes them in the order they were added, alongside a settable designer reference.
 */
using System.Collections.Generic;
using System.ComponentModel.Design;

namespace CalbeVel.InfoSources.Base.Design
{
	public class InfoSourceDesignTimeExtension : IInfoSourceDesignTimeExtension
	{
		List<IInfoSourceDesignTimeAction> actions;
		IDesigner designer;

		public InfoSourceDesignTimeExtension()
		{
			actions = new List<IInfoSourceDesignTimeAction>();
		}

		protected void AddAction(IInfoSourceDesignTimeAction action)
		{
			actions.Add(action);
		}

		public IDesigner Designer
		{
			get { return designer; }
			set { designer = value; }
		}

		public IEnumerable<IInfoSourceDesignTimeAction> Actions
		{
			// Returns the list itself rather than a copy, so actions added later also appear.
			get { return actions; }
		}
	}
}
