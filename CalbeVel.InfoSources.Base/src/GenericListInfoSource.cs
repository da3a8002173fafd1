/*
 * Gives the base list source a typed list: subclasses override GetList, and the List property
 * calls it on first read and caches the result. GetInternalList passes that cached list to the
 * base class, and a component container is created at construction and disposed with the source.
 */
#region Using directives

using System.Collections.Generic;

using System.ComponentModel;

#endregion


namespace CalbeVel.InfoSources.Base
{
	public abstract class GenericListInfoSource<ItemType> : AbstractListInfoSource
	{
		#region Disposing of the resources

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Initialization

		public GenericListInfoSource()
		{
			Init();
		}

		public GenericListInfoSource(IContainer container)
		{
			container.Add(this);
			Init();
		}

		private void Init()
		{
			InitializeComponent();
		}

		private IContainer components = null;
		private List<ItemType> list = null;

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion

		#region Overriden methods

		public virtual List<ItemType> GetList()
		{
			return null;
		}

		protected new List<ItemType> List
		{
			get
			{
				// A null from GetList is not cached, so GetList runs again on the next read.
				if (list == null)
					list = GetList();

				return list;
			}
		}

		protected sealed override System.Collections.IList GetInternalList()
		{
			return List;
		}

		#endregion
	}
}
