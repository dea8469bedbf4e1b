/*
 * TDateTime holds two int fields. UserHSEComparer orders UserHSE entries by the field chosen at
 * construction, for sorting such as List.Sort. Startdescenddate negates the start-date comparison
 * so later starts come first, and an undefined enum value throws ArgumentException.
 */
using System;

namespace I2CWrapper
{
	public class TDateTime
	{
		public int date;
		public int time;
	}

	// sort user HSE entries by name or by date
	public class UserHSEComparer : System.Collections.Generic.IComparer<UserHSE>
	{
		public enum CompareType { Name, Startdate, Enddate, Uploaddate, Startdescenddate };
		CompareType comparetype;
		
		public UserHSEComparer(CompareType comparetype)
		{
			this.comparetype = comparetype;
		}

		public int Compare(UserHSE x, UserHSE y)
		{
			switch (comparetype)
			{
				case CompareType.Name:
					return x.name.CompareTo(y.name);

				case CompareType.Startdate:
					return x.startdate.CompareTo(y.startdate);

				case CompareType.Enddate:
					return x.enddate.CompareTo(y.enddate);

				case CompareType.Uploaddate:
					return x.uploaddate.CompareTo(y.uploaddate);

				case CompareType.Startdescenddate:
					return -x.startdate.CompareTo(y.startdate);

				default:
					throw new ArgumentException("Invalid Compare Type");
			}

		}
	}
}
