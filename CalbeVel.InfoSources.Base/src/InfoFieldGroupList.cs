/*
 * A list of InfoFieldGroup items owned by a given InfoSource.
 */
namespace CalbeVel.InfoSources.Base
{
	public class InfoFieldGroupList : InfoSourceOwnedListOf<InfoFieldGroup>
	{
		public InfoFieldGroupList(InfoSource owner)
			: base(owner)
		{

		}
	}
}
