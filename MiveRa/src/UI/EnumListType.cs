/*
 * Kinds of item list: Bug, Feature and Task, numbered 1 to 3.
 */
namespace MiveRa.UI
{
    public enum EnumListType
	{
		Bug = 1,
		Feature = 2,
		Task = 3
	}
}
