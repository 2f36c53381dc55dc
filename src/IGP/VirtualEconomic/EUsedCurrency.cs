/*
 * Currencies an item is bought with: the game's own nuts and wrenches, or real money through the
 * store.
 */
namespace Fenrivel.IGP.VirtualEconomic
{
	public enum EUsedCurrency
	{
		NUT,
		WRENCH,
		REAL_CURRENCY,
	}
}
