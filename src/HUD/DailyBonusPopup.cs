/*
 * Pop-up that fills its title, prize sprite and label, and a row of day panels from two setting
 * values. The first is a bonus type, "daily" or "firstLogin"; the second is a dictionary that may
 * hold "count", "coins" and "diamonds". OnInitialize hooks the OK button to Hide. Any other type
 * string leaves every field unchanged.
 */
using Fenrivel.GameLocalization;
using Fenrivel.HUD.DailyBonus;
using System.Collections.Generic;
using UnityEngine;

namespace Fenrivel.HUD
{
	public class DailyBonusPopup : Popup
	{
		[SerializeField]
		private ButtonCallBack _okButtonCallback = null;
        [SerializeField]
        private UILabel _bonusTitleLabel = null;
        [SerializeField]
        private UILabel _prizeItemGotLabel = null;
        [SerializeField]
        private UISprite _prizeGotSprite = null;
        [SerializeField]
        private UILabel _congratLabel = null;
        [SerializeField]
        private DailyDayPanel[] _dailyDayPanelList = null;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            _okButtonCallback.m_OnClick += OnOkButtonClick;
        }

        public override void Setting(params object[] setting)
        {
            base.Setting(setting);
            // setting[0] must be a string and setting[1] a Dictionary<string,int>; other types
            // throw InvalidCastException, and fewer than two entries throw
            // IndexOutOfRangeException.
            string bonusType = (string)setting[0];
            Dictionary<string, int> bonusDict = (Dictionary<string, int>)setting[1];
            // The day count defaults to 1 and is capped at 5, so a streak of 7 shows day 5 as
            // today.
            int count = 1;
            if (bonusDict.ContainsKey("count"))
            {
                count = bonusDict["count"];                
            }
            count = Mathf.Min(count, 5);
            if (bonusType == "daily")
            {
                _bonusTitleLabel.text = GameLocalizationManager.GetTranslateText("DailyBonus");                                
                // With count 3 and five panels: i=0 and 1 are past, i=2 is today, i=3 is tomorrow,
                // i=4 is future. With count 5 no panel is tomorrow; a count of 0 or less gives no
                // today panel and marks panel 0 as tomorrow.
                for (int i = 0; i < _dailyDayPanelList.Length; i++)
                {
                    if (i == count - 1)
                    {
                        // Coins win when both keys are present. When neither is present, the today
                        // panel is not set and the prize sprite and label keep their old values,
                        // though the rescale below still runs.
                        if ( bonusDict.ContainsKey("coins"))
                        {
                            _dailyDayPanelList[i].SetDayType(DailyDayPanel.EDayType.EDT_TODAY, DailyDayPanel.EBonusType.EBT_COINS, i+1, bonusDict["coins"]);
                            _prizeGotSprite.spriteName = "coin_pack1";
                            _prizeItemGotLabel.text = string.Format(GameLocalizationManager.GetTranslateText("PrizeCoinCongrat"),bonusDict["coins"]);
                        }
                        else if(bonusDict.ContainsKey("diamonds"))
                        {
                            _dailyDayPanelList[i].SetDayType(DailyDayPanel.EDayType.EDT_TODAY, DailyDayPanel.EBonusType.EBT_DIAMOND, i + 1, bonusDict["diamonds"]);
                            _prizeGotSprite.spriteName = "diamond_pack1";
                            _prizeItemGotLabel.text = string.Format(GameLocalizationManager.GetTranslateText("PrizeGemCongrat"), bonusDict["diamonds"]);
                        }                        
                        
                        // MakePixelPerfect resizes the sprite to its native size, and the ratio
                        // then scales it back to the previous width. For example, x scale 100
                        // becomes 80, the ratio is 1.25, and both axes are multiplied by it,
                        // keeping the native aspect.
                        float scaleRatio = _prizeGotSprite.transform.localScale.x;
                        _prizeGotSprite.MakePixelPerfect();
                        scaleRatio = scaleRatio / _prizeGotSprite.transform.localScale.x;
                        _prizeGotSprite.transform.localScale *= scaleRatio;
                    }
                    else if (i == count)
                    {
                        _dailyDayPanelList[i].SetDayType(DailyDayPanel.EDayType.EDT_TOMORROW, DailyDayPanel.EBonusType.EBT_UNKNOWN, i + 1);
                    }
                    else if (i < count -1)
                    {
                        _dailyDayPanelList[i].SetDayType(DailyDayPanel.EDayType.EDT_PAST, DailyDayPanel.EBonusType.EBT_CHECK, i + 1);
                    }
                    else
                    {
                        _dailyDayPanelList[i].SetDayType(DailyDayPanel.EDayType.EDT_FUTURE, DailyDayPanel.EBonusType.EBT_UNKNOWN, i + 1);
                    }                    
                }
            }
            else if(bonusType == "firstLogin")
            {                
                _bonusTitleLabel.text = GameLocalizationManager.GetTranslateText("FirstLoginBonus");
                _prizeGotSprite.spriteName = "diamond_coin";
                // Both "diamonds" and "coins" must be present here, or the indexer throws
                // KeyNotFoundException.
                _prizeItemGotLabel.text = string.Format(GameLocalizationManager.GetTranslateText("FirstLoginBonusInfo"), bonusDict["diamonds"], bonusDict["coins"]);
                for (int i = 0; i < _dailyDayPanelList.Length; i++)
                {
                    // On first login the first panel is shown as tomorrow and no panel as today.
                    if (i == 0)
                    {
                        _dailyDayPanelList[i].SetDayType(DailyDayPanel.EDayType.EDT_TOMORROW, DailyDayPanel.EBonusType.EBT_UNKNOWN, i + 1);
                    }
                    else
                    {
                        _dailyDayPanelList[i].SetDayType(DailyDayPanel.EDayType.EDT_FUTURE, DailyDayPanel.EBonusType.EBT_UNKNOWN, i + 1);
                    }
                }
                float scaleRatio = _prizeGotSprite.transform.localScale.x;
                _prizeGotSprite.MakePixelPerfect();
                scaleRatio      = scaleRatio / _prizeGotSprite.transform.localScale.x;
                _prizeGotSprite.transform.localScale *= scaleRatio;
            }
        }

        protected override void OnTweenScalePopupFinish(UITweener tweener)
        {
            base.OnTweenScalePopupFinish(tweener);
        }

        /// <summary>
        /// Closes the pop-up; the OK button is wired to this in OnInitialize.
        /// </summary>
        private void OnOkButtonClick()
        {
            this.Hide();
        }
    }
}
