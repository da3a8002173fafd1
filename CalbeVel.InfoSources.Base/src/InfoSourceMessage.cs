/*
 * Queues callback messages for an InfoSource and sends them to its callbacks. Creating a
 * CallbackMessageBatch installs it on the root source and keeps the batch it replaced. Messages
 * passed to Add are queued, and Dispose reinstates the previous batch and then dispatches the
 * queue in order. When an InfoSourceMessage proceeds, it calls SendToCallbacks for each callback
 * of its Source, and each subclass picks refresh, begin-edit or begin-create.
 */
using System;
using System.Collections.Generic;

namespace CalbeVel.InfoSources.Base
{
	class CallbackMessageBatch : IDisposable
	{
		InfoSource rootSource;
		CallbackMessageBatch prevBatch;
		List<ICallbackMessage> messages;

		public CallbackMessageBatch(InfoSource rootSource)
		{
			this.rootSource = rootSource;
			// The returned batch is restored on Dispose, so batches can nest.
			this.prevBatch = rootSource.SetMessageBatch(this);
		}

		public void Add(ICallbackMessage message)
		{
			lock(this)
			{
				// The list is created only on the first Add, so if nothing was added, Dispose
				// dispatches nothing.
				if(messages == null)
					messages = new List<ICallbackMessage>();

				messages.Add(message);
			}
		}

		#region IDisposable Members

		public void Dispose()
		{
			// This batch is uninstalled before its queue is dispatched.
			rootSource.SetMessageBatch(prevBatch);

			if(messages != null)
			{
				foreach(ICallbackMessage message in messages)
					rootSource.DispatchMessage(message);
			}
		}

		#endregion
	}

	abstract class InfoSourceMessage : ICallbackMessage
	{
		InfoSource source;

		public InfoSource Source
		{
			get
			{
				return source;
			}
			set
			{
				source = value;
			}
		}

		void ICallbackMessage.Proceed()
		{
			// Source must be set before this runs, or reading its Callbacks throws.
			foreach(CalbeVel.Core.IInfoSourceCallbacks cback in Source.Callbacks)
				SendToCallbacks(cback);
		}

		protected abstract void SendToCallbacks(CalbeVel.Core.IInfoSourceCallbacks cback);
	}

	class InfoSourceRefreshMessage : InfoSourceMessage
	{
		CalbeVel.Core.IInfoEntry entry;

		public CalbeVel.Core.IInfoEntry Entry
		{
			get { return entry; }
			set { entry = value; }
		}

		protected override void SendToCallbacks(CalbeVel.Core.IInfoSourceCallbacks cback)
		{
			cback.OnSourceRefreshed(Entry);
		}
	}

	class InfoSourceEditEntryMessage : InfoSourceMessage
	{
		CalbeVel.Core.IInfoEntry entry;

		public CalbeVel.Core.IInfoEntry Entry
		{
			get { return entry; }
			set { entry = value; }
		}

		protected override void SendToCallbacks(CalbeVel.Core.IInfoSourceCallbacks cback)
		{
			cback.BeginEntryEdit(Entry);
		}
	}

	class InfoSourceCreateEntryMessage : InfoSourceMessage
	{
		CalbeVel.Core.IInfoEntry entry;

		public CalbeVel.Core.IInfoEntry Entry
		{
			get { return entry; }
			set { entry = value; }
		}

		protected override void SendToCallbacks(CalbeVel.Core.IInfoSourceCallbacks cback)
		{
			cback.BeginEntryCreate(Entry);
		}
	}
}
