using System;
using System.Threading;
using System.ComponentModel;
using System.Drawing.Design;

using CalbeVel.Core;

namespace CalbeVel.InfoSources.Base
{
	/// <summary>
	/// Represents user command.
	/// </summary>
	/// <remarks>
	/// Commands allows user to perform actions with InfoSource, its fields or entries.
	/// Commands always executed asynchronously - the user iterface becomes idle while command is executed.
	/// </remarks>
	/// <seealso cref="InfoSource.Commands"/>
	[DesignTimeVisible(false),ToolboxItem(false)]
	public class InfoCommand : IInfoCommand, IInfoSourceOwnedObject, IComponent
	{
		#region Event keys

			private static object EVENT_EXECUTE = new object();
			private static object EVENT_ENABLECHECK = new object();
			private static object EVENT_DISPOSE = new object();

		#endregion

		#region Variables

			// Functionality

				private CommandStereotype stereotype;

			// General

				private InfoSource owner;

			// Events

				private EventHandlerList events;

			// From the site

				private ISite site;

		#endregion

		#region Constructors & initialization

			/// <summary>
			/// Initializes a new instance of the <see cref="InfoCommand"/> class.
			/// </summary>
			public InfoCommand()
			{
				Init();
			}

			/// <summary>
			/// Initializes a new instance of the <see cref="InfoCommand"/> class using the specified container.
			/// </summary>
			public InfoCommand(System.ComponentModel.IContainer container)
			{
				container.Add(this);
				Init();
			}

			void Init()
			{
				// Icons start non-null, so GetIcon works without any designer setup.
				icons = new IconStack();
			}

			#region IInfoSourceOwnedObject Members

			/// <summary>
			/// Gets the owner.
			/// Sets this command owner and makes it possible to unwrap command execution context and current entry from the owner.
			/// </summary>
			/// <value>The owner.</value>
			[Browsable(false)]
			public InfoSource Owner
			{
				get { return owner; }
			}

			void IInfoSourceOwnedObject.SetOwner(InfoSource value)
			{
				owner = value;
			}
			
			#endregion

		#endregion

		#region Attributes

			/// <summary>
			/// Initial values match the DefaultValue attributes, so the designer serializes only
			/// values that were changed.
			/// </summary>
			private bool enabled = true;
			private string name = string.Empty;
			private string title = string.Empty;
			private string comment = string.Empty;
			private string defaultExecutionMessage = "Please wait...";
			private int order = 99;
			private CommandEnablingStrategy enablingStrategy = CommandEnablingStrategy.Enabled;
			private CommandCallMethod preferredCallMethod = CommandCallMethod.Submenu;

		#endregion

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="InfoCommand"/> is enabled.
		/// </summary>
		/// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
		[Category("General")]
		[DefaultValue(true)]
		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; }
		}

		/// <summary>
		/// Gets or sets the functional stereotype of the command.
		/// </summary>
		/// <value>Stereotype.</value>
		[DefaultValue(CommandStereotype.Undefined)]
		[Category("General")]
		public CommandStereotype Stereotype
		{
			get { return stereotype; }
			set { stereotype = value; }
		}

		#region Icons

			private IconStack icons;

			/// <summary>
			/// Gets or sets icons objects.
			/// </summary>
			/// <value>Icons.</value>
			[Category("General")]
			[Editor(typeof(CalbeVel.InfoSources.Base.Design.IconStackEditor), typeof(UITypeEditor))]
			[MergableProperty(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public IconStack Icons
			{
				get { return icons; }
				set { icons = value; }
			}

		#endregion

		/// <summary>
		/// Gets or sets the order.
		/// </summary>
		/// <value>Order.</value>
		[Category("General")]
		[Browsable(false)]
		[DefaultValue(99)]
		public int Order
		{
			get { return order; }
			set { order = value; }
		}

		/// <summary>
		/// Gets or sets the command name.
		/// </summary>
		/// <value>Name.</value>
		[Browsable(false)]
		public string Name
		{
			get
			{
				string s = name;
				// An empty name falls back to the site name, and the result is never null.
				if (string.IsNullOrEmpty(s) && Site != null) s = Site.Name;
				if (s == null) s = string.Empty;
				return s;
			}
			set
			{
				name = value;
				if (name == null) name = string.Empty;
			}
		}

		/// <summary>
		/// Gets or sets the title.
		/// </summary>
		/// <value>Title.</value>
		[Category("General")]
		[DefaultValue("")]
		public string Title
		{
			get { return title; }
			set { title = value; }
		}

		/// <summary>
		/// Gets or sets the comment.
		/// </summary>
		/// <value>Comment.</value>
		[Category("General")]
		[DefaultValue("")]
		public string Comment
		{
			get { return comment; }
			set { comment = value; }
		}

		/// <summary>
		/// Gets or sets the message that appears while command is executing.
		/// This value is used only if command immediately calls IExecutionControl.Execute method
		/// </summary>
		/// <value>The default execution message.</value>
		[Category("General")]
		[DefaultValue("Please wait...")]
		public string DefaultExecutionMessage
		{
			get { return defaultExecutionMessage; }
			set { defaultExecutionMessage = value; }
		}

		/// <summary>
		/// Gets or sets command enabling stategy.
		/// </summary>
		[DefaultValue(CommandEnablingStrategy.Enabled)]
		public CommandEnablingStrategy EnablingStrategy
		{
			get { return enablingStrategy; }
			set { enablingStrategy = value; }
		}

		/// <summary>
		/// Gets or sets command call strategy.
		/// </summary>
		[DefaultValue(CommandCallMethod.Submenu)]
		public CommandCallMethod PreferredCallMethod
		{
			get { return preferredCallMethod; }
			set { preferredCallMethod = value; }
		}

		#region GetXxx

			string IInfoCommand.GetName()
			{
				return Name;
			}

			string IInfoCommand.GetTitle()
			{
				return Title;
			}

			string IInfoCommand.GetComment()
			{
				return Comment;
			}

			int IInfoCommand.GetOrder()
			{
				return Order;
			}

			CommandEnablingStrategy IInfoCommand.GetEnablingStrategy()
			{
				return EnablingStrategy;
			}

			CommandCallMethod IInfoCommand.GetPreferredCallMethod()
			{
				return PreferredCallMethod;
			}

			IImage IInfoCommand.GetIcon(IInfoCommandGetIconArgs args)
			{
				// Icons is dereferenced here, so setting Icons to null makes GetIcon throw.
				return Icons.GetStretched(args.GetHSize(), args.GetVSize(), args.GetStyle());
			}

		#endregion

		#region Event declarations

			#region OnExecute

				/// <summary>
				/// Is rised when the command is execute.
				/// Must subscribe to at least this event to make the command meaningfull.
				/// <seealso cref="InfoCommandExecHandler"/>
				/// </summary>
				public event InfoCommandExecHandler OnExecute
				{
					add { Events.AddHandler(EVENT_EXECUTE, value); }
					remove { Events.RemoveHandler(EVENT_EXECUTE, value); }
				}

			#endregion

			#region OnEnableCheked

				/// <summary>
				/// Is rised when the client check the command for disability.
				/// You must subscribe to this event if you have specified CommandEnablingStrategy eq CheckCurrentRecord.
				/// <seealso cref="InfoCommandEnableCheckHandler"/>
				/// </summary>
				public event InfoCommandEnableCheckHandler OnEnableCheck
				{
					add { Events.AddHandler(EVENT_ENABLECHECK, value); }
					remove { Events.RemoveHandler(EVENT_ENABLECHECK, value); }
				}

			#endregion

			#region OnDisposed

				/// <summary>
				/// You can subscribe to this event to perform necesssary actions when the objects are disposed.
				/// Occurs in response to a call to Dispose method.
				/// This event is occured before Container.Remove.
				/// </summary>
				public event System.EventHandler Disposed
				{
					add { Events.AddHandler(EVENT_DISPOSE, value); }
					remove { Events.RemoveHandler(EVENT_DISPOSE, value); }
				}

			#endregion

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Disposes the object.
		/// </summary>
		void IDisposable.Dispose()
		{
			// Same order as for fields, all under a lock on this instance. Removal from the
			// container comes first, then Disposed handlers run, then the handler list is dropped.
			Monitor.Enter(this);
			try
			{
				// Remove from the site. This will also Dispose the object
				if (site != null && site.Container != null) site.Container.Remove(this);

				// After the first Dispose the list is null, so a repeated call does not raise
				// Disposed again unless a handler was added in between.
				if (events != null)
				{
					// For anybody who needs to know about disposing
					EventHandler eh = (EventHandler)Events[EVENT_DISPOSE];
					if (eh != null) eh(this, EventArgs.Empty);

					events.Dispose();
					events = null;
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		#endregion

		#region IComponent Members

		/// <summary>
		/// Site object assigned to the curent component.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISite Site
		{
			get { return site; }
			set { site = value; }
		}

		/// <summary>
		/// Event list for event managment
		/// </summary>
		protected EventHandlerList Events
		{
			get
			{
				// Created lazily, so a command with no handlers never allocates a list.
				if (events == null)
				{
					events = new EventHandlerList();
				}
				return events;
			}
		}

		#endregion

		#region Execution

			/// <summary>
			/// Execution control of an InfoCommand.
			/// </summary>
			/// <remarks>
			/// The object is created per execution, don't get a reference to ControlIExecutionControl for future uses.
			/// </remarks>
			public class Execution : IExecutionControl
			{
				private InfoCommand command;
				private IExecuteCommandArgs args;

				/// <summary>
				/// Initializes a new instance of the <see cref="Execution"/> class.
				/// </summary>
				/// <param name="command">The command.</param>
				/// <param name="args">The args.</param>
				public Execution(InfoCommand command, IExecuteCommandArgs args)
				{
					this.command = command;
					this.args = args;
					IsCancelled = false;
					// The message is copied now. Changing DefaultExecutionMessage later does not
					// affect an execution already created.
					Message = command.DefaultExecutionMessage;
					MaxProgress = 100;
					// Progress starts at -1 of 100, which gives a negative fraction until the
					// handler reports progress.
					Progress = -1;
				}

				/// <summary>
				/// Gets or sets a value indicating whether this <see cref="Execution"/> is cancelled.
				/// </summary>
				/// <value><c>true</c> if cancelled; otherwise, <c>false</c>.</value>
				public bool IsCancelled
				{
					get; set;
				}

				/// <summary>
				/// Gets or sets the message that appears while command is executing.
				/// </summary>
				/// <value>The message.</value>
				public string Message
				{
					get;set;
				}

				/// <summary>
				/// Gets or sets the message that appears under the progress bar.
				/// </summary>
				/// <value>The progress message.</value>
				public string ProgressMessage
				{
					get; set;
				}

				/// <summary>
				/// Gets or sets the maximum progress value.
				/// </summary>
				/// <value>The max progress.</value>
				[DefaultValue(100)]
				public int MaxProgress
				{
					get; set;
				}

				/// <summary>
				/// Gets or sets the progress value.
				/// </summary>
				/// <value>The progress.</value>
				[DefaultValue(-1)]
				public int Progress
				{
					get; set;
				}

				#region IExecutionControl Members

				void IExecutionControl.Execute()
				{
					// The current entry is read from args when Execute runs, not when the
					// Execution was created.
					command.Execute(args.GetCurrentEntry(), this);
				}

				void IExecutionControl.Cancel()
				{
					// This only sets the flag. The running handler has to check IsCancelled
					// itself.
					IsCancelled = true;
				}

				string IExecutionControl.GetExecutionMessage()
				{
					return Message;
				}

				float IExecutionControl.GetExecutionProgress()
				{
					// Progress is a fraction of MaxProgress computed in float. 25 of 200 gives
					// 0.125, and the initial -1 of 100 gives -0.01. A MaxProgress of 0 gives
					// infinity or NaN rather than an exception.
					return (float)Progress / MaxProgress;
				}

				string IExecutionControl.GetExecutionProgressMessage()
				{
					return ProgressMessage;
				}

				void IExecutionControl.GetExecutionProgressAndMessage(out float progress, out string message)
				{
					// Same fraction as GetExecutionProgress, returned together with the progress
					// message.
					progress = (float)Progress / MaxProgress;
					message = ProgressMessage;
				}

				#endregion
			}

			internal IExecutionControl StartExecution(IExecuteCommandArgs args)
			{
				// A new Execution is made per call, so no message, progress or cancel state
				// carries over between runs.
				return new Execution(this, args);
			}

			internal void Execute(IInfoEntry currentEntry, Execution exec)
			{
				InfoCommandExecHandler eh = (InfoCommandExecHandler)Events[EVENT_EXECUTE];
				// With no OnExecute handler the command completes without doing anything.
				if (eh != null)
				{
					// Owner must be set by now. Handlers get both the owner's unwrapped object and
					// the raw entry. They run inside a CallbackMessageBatch on the root owner,
					// which is disposed even if a handler throws.
					InfoCommandExecArgs args = new InfoCommandExecArgs(Owner.UnwrapEntry(currentEntry), currentEntry, exec);
					using (new CallbackMessageBatch(Owner.RootOwner))
					{
						eh(this, args);
					}
				}
			}

			internal bool CheckEnabled(object currentEntry)
			{
				switch (EnablingStrategy)
				{
					case CommandEnablingStrategy.Disabled: return false;
					case CommandEnablingStrategy.Enabled: return true;
					case CommandEnablingStrategy.EnabledIfCurrentRecordExists: return !(currentEntry == null);
					// Owner is needed only for this strategy.
					case CommandEnablingStrategy.EnabledIfRecordsExists: return Owner.HasEntries();
					// A null current entry disables the command without raising OnEnableCheck, and
					// so does having no handler.
					case CommandEnablingStrategy.CheckCurrentRecord:
						if (currentEntry != null)
						{
							InfoCommandEnableCheckHandler e = (InfoCommandEnableCheckHandler)Events[EVENT_ENABLECHECK];
							if (e == null)
								return false;
							else
							{
								InfoCommandEnableCheckArgs ea = new InfoCommandEnableCheckArgs();
								ea.CurrentItem = currentEntry;
								// Enabled starts false, so a handler must set it to true. With
								// several handlers the last write wins.
								e(this, ea);
								return ea.Enabled;
							}
						}
						else
							return false;
					// Unknown strategies throw instead of falling back to enabled or disabled.
					default: throw new NotImplementedException(string.Format("Unknown command enabling strategy: {0}", EnablingStrategy));
				}
			}

		#endregion
	}

	/// <summary>
	/// Represents arguments of the command become enabled event.
	/// </summary>
	public class InfoCommandEnableCheckArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="InfoCommandEnableCheckArgs"/> class.
		/// </summary>
		public InfoCommandEnableCheckArgs()
		{
			// False by default, so a handler that never sets it leaves the command disabled.
			Enabled = false;
		}

		/// <summary>
		/// Gets or sets the current item.
		/// </summary>
		/// <value>The current item.</value>
		public object CurrentItem
		{
			get; set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether command must be enabled.
		/// </summary>
		/// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
		[DefaultValue(false)]
		public bool Enabled
		{
			get; set;
		}
	}
}
