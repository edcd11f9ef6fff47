/*
 * Orders cards for project comparisons through one shared instance, ranking values by
 * GetProjectValue rather than by trick strength.
 */
using System.Collections.Generic;

public class ProjectCardComparator : IComparer<CardModel>
	{
	protected internal static ProjectCardComparator sharedInstance = new ProjectCardComparator();

	private ProjectCardComparator()
	{
	}

	/// <summary>
	/// Values below 3, and ACE, keep their number; TEN becomes 3; every other value moves up by
	/// one. This puts TEN in slot 3 and shifts the values from 3 upward to make room.
	/// </summary>
	public static int GetProjectValue(CardValue val)
	{
		if ((int)val < 3 || val == CardValue.ACE)
		{
			return (int)val;
		}
		else if (val == CardValue.TEN)
		{
			return 3;
		}
		return (int)val + 1;
	}

	public static ProjectCardComparator instance()
	{
		return sharedInstance;
	}

	/// <summary>
	/// Cards of different colours are ordered by colour number alone, so sorting groups cards by
	/// suit.
	/// </summary>
	public virtual int Compare(CardModel c1, CardModel c2)
	{
		if (c1.color == c2.color && c1.value == c2.value)
		{
			return 0;
		}
		else if (c1.Color == c2.Color)
		{
			return GetProjectValue(c1.Value).CompareTo(GetProjectValue(c2.Value));
		}
		else
		{
			return ((int)c1.Color).CompareTo((int)c2.Color);
		}
	}

	/// <summary>
	/// Across colours, project value decides first, and colour only breaks a tie in value.
	/// </summary>
	public virtual int CompareNew(CardModel c1, CardModel c2)
	{
		if (c1.color == c2.color && c1.value == c2.value)
		{
			return 0;
		}
		else if (c1.Color == c2.Color)
		{
			return GetProjectValue(c1.Value).CompareTo(GetProjectValue(c2.Value));
		}
		else
		{
			if (GetProjectValue(c1.Value)!= GetProjectValue(c2.Value))
            {
				return GetProjectValue(c1.Value).CompareTo(GetProjectValue(c2.Value));
			}
            else
            {
				return ((int)c1.Color).CompareTo((int)c2.Color);
			}
		}
	}
}
