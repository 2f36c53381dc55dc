/*
 * Description of a level block; its category says what kind of ground it is.
 */
namespace Fenrivel.Level
{
	public class BlockInfo
	{
		public enum EBlockCategory
		{
			STRAIGHT,
			UPHILL,
			DOWNHILL,
			JUMP,
		}
	}
}
