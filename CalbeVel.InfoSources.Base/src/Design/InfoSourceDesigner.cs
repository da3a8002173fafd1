namespace CalbeVel.InfoSources.Base.Design
{
	/// <summary>
	/// Root designer of an InfoSource: its view is the tree of the source and its nested sources.
	/// </summary>
	public class InfoSourceDesigner : BaseRootDesigner
	{
		protected override BaseDesignerControl CreateControl()
		{
			InfoSourceDesignerControl control = new InfoSourceDesignerControl();
			control.Designer = this;
			return control;
		}
	}
}
