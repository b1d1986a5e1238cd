/*
 * Holds the UID given to its constructor, which stays settable afterwards.
 */
namespace Miberio.Model.Entities
{
	public class CreateGroupAction 
	{
		public CreateGroupAction (int uid)
		{
            this.UID = uid;
		}

        public int UID {get;set;}
	}
}
