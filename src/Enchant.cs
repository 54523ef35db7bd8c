/// <summary>
/// One effect of a shop item: on etype, extra says how value applies (PLUS adds it, ENCOUNTER
/// makes the rock come up more, ...); trade is the gem a trade gives.
/// </summary>
public class Enchant
{
	public Consts.EnchantType etype;
	public Consts.ExtraType extra;
	public int value;
	public Consts.RockType trade;
}
