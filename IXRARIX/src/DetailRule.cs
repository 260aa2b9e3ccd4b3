/*
 * Plain data holders with no behavior: a DetailRule pairs catalog and manufacturer RuleCondition
 * lists with a list of file strings.
 */
using System.Collections.Generic;

public class DetailRule
{
	public List<RuleCondition> CatalogRules { get; set; }
	public List<RuleCondition> ManufacturerRules { get; set; }
	public List<string> Files { get; set; }

	/// <summary>
	/// The constructor leaves every list null, so callers must assign them before use.
	/// </summary>
	public DetailRule()
	{
	}
}

public class RuleCondition
{
	public string StartsWith { get; set; }
	public List<string> Contains { get; set; }
	public List<string> DoesNotContain { get; set; }

	public RuleCondition()
	{
	}
}
