/*
 * The heart shop the heart bar's plus button opens; its close button hides it.
 */
namespace Fenrivel.HUD
{
	public class HeartShopPopup : Popup
	{
	}
}
