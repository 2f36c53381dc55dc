/*
 * Asks the player to log in to Facebook before inviting friends; its close button hides it.
 */
namespace Fenrivel.HUD
{
	public class GoPlayAddFriendPopUp : Popup
	{
	}
}
