/*
 * Tells the player a trick was unlocked. Setting takes the trick's shown name, how many seconds
 * to stay up (a negative value: until closed) and its gesture pattern, which it does not show.
 */
using UnityEngine;

namespace Fenrivel.HUD
{
	public class TrickGetPopUp : Popup
	{
		[SerializeField]
		private UILabel _trickNameLabel = null;

		private float _timeLeft;

		public override void Setting(params object[] setting)
		{
			base.Setting(setting);
			_trickNameLabel.text = (string)setting[0];
			_timeLeft = (float)setting[1];
		}

		private void Update()
		{
			if (_timeLeft > 0)
			{
				_timeLeft -= Time.deltaTime;
				if (_timeLeft <= 0)
				{
					Hide();
				}
			}
		}
	}
}
