/// <summary>
/// Four project kinds, declared in order with values 0 to 3.
/// </summary>
public enum ProjectType
{
	Sira,
	Fifty,
	Hundred,
	Fourhundred
}
