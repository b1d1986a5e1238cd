/*
 * Data record for a group, with read-only properties that turn stored values into display text.
 * These give a privacy label, a name and description truncated for lists through Helpers.UI, and
 * dates formatted through Helpers.Formatting. Each derived property is worked out again on every
 * read, so it always reflects the current raw values.
 */
using System;

namespace Miberio.Entities
{
	public class Group
	{
		public Group ()
		{
		}

		public int ID { get; set; }
		public string GroupName { get; set; } 
		public string TagLine { get; set; } 
		public string Description { get; set; } 
		public int Owner { get; set; } 
		public int PrivacyRating { get; set; } 
		public string PrivacyRatingAsString {
			get {
				// Any value that matches neither the Private nor the SemiPrivate enum value falls
				// back to "Public Group", including numbers outside the enum.
				switch (this.PrivacyRating)
				{
					case (int)Helpers.Settings.GroupPrivacyRating.Private:
						return "Private Group";
					case (int)Helpers.Settings.GroupPrivacyRating.SemiPrivate:
						return "Semi-Private Group";
					default:
						return "Public Group";	
				}
			}
		}
		public int Admin { get; set; } 
		public DateTime Created { get; set; } 
		public DateTime LastPostedMessage { get; set; } 
		public int MemberCount { get; set; }

		public string DescriptionShort
		{
			get
			{
				// The character limit comes from a shared UI constant, so list rows can change
				// their limit without touching this class.
				return Helpers.UI.TruncateString (this.Description,Helpers.UI.CharLimit_GroupDescriptionInList);
			}
		}

		public string GroupNameShort
		{
			get
			{
				return Helpers.UI.TruncateString (this.GroupName,Helpers.UI.CharLimit_GroupNameInList);
			}
		}

		public string LastPostedMessageText
		{
			get
			{
				return Helpers.Formatting.GetPrettyDate (this.LastPostedMessage);
			}
		}

		public string CreatedDateText
		{
			get
			{
				return Helpers.Formatting.GetPrettyDate (this.Created);
			}
		}

	}
}
