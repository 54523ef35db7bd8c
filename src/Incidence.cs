using System;
using System.Collections.Generic;

/// <summary>
/// Spawn weights of one depth level (a row of CSV/incidence): one column per rock category and per
/// rock type that is picked by weight.
/// </summary>
public class Incidence
{
	Dictionary<string, int> weights = new Dictionary<string, int>();

	public Incidence(Dictionary<string, object> row)
	{
		foreach (KeyValuePair<string, object> column in row) {
			weights[column.Key] = Convert.ToInt32(column.Value);
		}
	}

	public int get(Consts.RockCategory category) { return get(category.ToString()); }
	public int get(Consts.RockType type) { return get(type.ToString()); }

	int get(string name)
	{
		int weight;
		weights.TryGetValue(name, out weight);
		return weight;
	}
}
