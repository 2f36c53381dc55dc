/*
 * Raises m_OnClick when NGUI reports a click on this button.
 */
using System;
using UnityEngine;

namespace Fenrivel.HUD
{
	public class ButtonCallBack : MonoBehaviour
	{
		public event Action m_OnClick;

		private void OnClick()
		{
			if (m_OnClick != null)
			{
				m_OnClick();
			}
		}
	}
}
