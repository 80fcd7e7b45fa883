/*
 * Declares an empty interface in the OnePF namespace, with no members for implementers to provide.
 */
namespace OnePF
{
	public interface IAmazonIAPV2
	{

	}
}
