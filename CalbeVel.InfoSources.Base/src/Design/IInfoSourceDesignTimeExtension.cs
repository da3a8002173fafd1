using System.Collections.Generic;
using System.ComponentModel.Design;

namespace CalbeVel.InfoSources.Base.Design
{
	/// <summary>
	/// Which list of the contents designer offers an action under More...
	/// </summary>
	public enum InfoSourceDesignTimeActionTarget
	{
		Fields,
		FieldGroups,
		Commands
	}

	public interface IInfoSourceDesignTimeAction
	{
		string Caption { get; }
		InfoSourceDesignTimeActionTarget Target { get; }
		void Execute();
	}

	/// <summary>
	/// Design-time actions of a source class, named by its InfoSourceDesignTimeExtension
	/// attributes; Designer is the designer of the source being edited.
	/// </summary>
	public interface IInfoSourceDesignTimeExtension
	{
		IDesigner Designer { get; set; }
		IEnumerable<IInfoSourceDesignTimeAction> Actions { get; }
	}
}
