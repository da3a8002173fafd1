using System.ComponentModel;

namespace CalbeVel.InfoSources.Base
{
	/// <summary>
	/// A source's nested source, field, field group or command: what its owned lists and their
	/// designer lists hold.
	/// </summary>
	public interface IInfoSourceOwnedObject
	{
		InfoSource Owner { get; }
		void SetOwner( InfoSource value );
		string Name { get; }
		string Title { get; }
		int Order { get; set; }
		ISite Site { get; }
	}

	/// <summary>
	/// A notice waiting in a CallbackMessageBatch until it goes out.
	/// </summary>
	internal interface ICallbackMessage
	{
		void Proceed();
	}

	public delegate void InfoCommandExecHandler( object sender, InfoCommandExecArgs args );

	public delegate void InfoCommandEnableCheckHandler( object sender, InfoCommandEnableCheckArgs args );

	public delegate void OnGetInfoFieldEnumValues( object sender, GetInfoFieldEnumValuesArgs args );

	public delegate void GetIntegralFieldValueHandler( object sender, GetIntegralFieldValueEventArgs args );

	public delegate void SetIntegralFieldValueHandler( object sender, SetIntegralFieldValueEventArgs args );

	public delegate void AfterEntryChangeHandler( object sender, AfterEntryChangeArgs args );
}
