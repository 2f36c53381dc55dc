/*
 * Shows the scene's pop-ups, which are its children, by type.
 */
using System;
using UnityEngine;

namespace Fenrivel.HUD
{
	public class PopupManager : MonoBehaviour
	{
		private Popup[] GetPopups()
		{
			// Searches the children anew on every call, inactive ones included, so nothing is
			// cached.
			return Array.ConvertAll(GetComponentsInChildren(typeof(Popup), true), component => (Popup)component);
		}

		private Popup GetPopup(Type popupType)
		{
			// Matches the exact type only, so a subclass is not found. With no match the result is
			// null, and ShowPopup would then throw on it, so check HavePopupType first.
			return Array.Find(GetPopups(), popup => popup.GetType() == popupType);
		}

		public bool HavePopupType(Type popupType)
		{
			return GetPopup(popupType) != null;
		}

		public Popup ShowPopup(Type popupType, params object[] setting)
		{
			Popup popup = GetPopup(popupType);
			popup.Show(setting);
			return popup;
		}

		public bool IsShowAnyPopup()
		{
			return Array.Exists(GetPopups(), popup => popup.m_isShowing);
		}
	}
}
