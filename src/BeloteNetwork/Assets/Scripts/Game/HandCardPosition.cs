/// <summary>
/// Seats 0 to 3 around the table, with NONE after them as 4.
/// </summary>
public enum HandCardPosition
{
	SOUTH = 0,
	WEST = 1,
	NORTH = 2,
	EAST = 3,
	NONE
}
