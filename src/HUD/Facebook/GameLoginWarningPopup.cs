/*
 * Warns that the login was lost. Setting takes the message and the callback to run once the
 * pop-up is hidden.
 */
using System;
using UnityEngine;

namespace Fenrivel.HUD.Facebook
{
	public class GameLoginWarningPopup : Popup
	{
		[SerializeField]
		private UILabel _messageLabel = null;

		private Action _onHide;

		public override void Setting(params object[] setting)
		{
			base.Setting(setting);
			_messageLabel.text = (string)setting[0];
			_onHide = (Action)setting[1];
		}

		public override void Hide()
		{
			base.Hide();
			if (_onHide != null)
			{
				_onHide();
			}
		}
	}
}
