/*
 * Abstract base for a design-time action: it keeps the owning design-time extension, a caption and
 * a target, and leaves the work of Execute to each subclass.
 */
using Microsoft.Win32.SafeHandles;

namespace CalbeVel.InfoSources.Base.Design
{
	public abstract class InfoSourceDesignTimeAction : IInfoSourceDesignTimeAction
	{
		InfoSourceDesignTimeExtension owner;
        string caption;
        InfoSourceDesignTimeActionTarget target;

        public abstract void Execute();

        /// <summary>
        /// The owner is set only here or through the protected internal Owner setter, and the
        /// constructor does not check it for null.
        /// </summary>
        public InfoSourceDesignTimeAction(InfoSourceDesignTimeExtension owner)
        {
            this.Owner = owner;
        }

        protected internal InfoSourceDesignTimeExtension Owner
        {
            get { return owner; }
            set { owner = value; }
        }

        
        public  string Caption
        {    
            get {return caption; }
            set {caption = value; } 
        }

        public InfoSourceDesignTimeActionTarget Target
        {
            get { return target; }
            set { target=value; }
        }


	}
}
