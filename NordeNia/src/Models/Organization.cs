using System;

namespace NordeNia.Models
{
	/// <summary>
	/// An organization (virtual private database); the combo box shows its name.
	/// </summary>
	public class Organization
	{
		public Organization(Guid vpdID, string name)
		{
			OrganizationID = vpdID;
			Name = name;
		}

		public Guid OrganizationID { get; private set; }
		public string Name { get; private set; }

		public override string ToString()
		{
			return Name;
		}
	}
}
