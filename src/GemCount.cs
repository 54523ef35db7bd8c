/// <summary>
/// A price: count gems of rtype.
/// </summary>
public class GemCount
{
	public Consts.RockType rtype;
	public int count;
}
