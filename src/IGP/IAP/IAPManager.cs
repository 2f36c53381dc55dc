/*
 * The in-app store. Nothing in these sources buys through it yet, so it holds no purchase: every
 * real-currency item stays unpaid.
 */
namespace Fenrivel.IGP.IAP
{
	public class IAPManager
	{
	}
}
