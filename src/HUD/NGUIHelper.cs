/*
 * Turns the UI's input on or off for every layer.
 */
namespace Fenrivel.HUD
{
	public class NGUIHelper
	{
		public void EnableUIRecieveMask(bool enable)
		{
			UICamera.eventReceiverMask = enable ? -1 : 0;
		}
	}
}
