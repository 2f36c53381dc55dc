/*
 * One day cell of the bonus calendar. SetDayType first hides the count, the target-day label, its
 * background and the light animation. It then turns on only the parts that the day type needs and
 * picks the icon. Last, it rescales the icon to its native proportions at its previous height.
 */
using Fenrivel.GameLocalization;
using UnityEngine;

namespace Fenrivel.HUD.DailyBonus
{
    public class DailyDayPanel : MonoBehaviour
    {
        /// <summary>
        /// Past shows a check icon; today is highlighted with its amount; tomorrow carries a label;
        /// future shows a plain bonus icon.
        /// </summary>
        public enum EDayType
        {
            EDT_PAST,
            EDT_TODAY,
            EDT_TOMORROW,
            EDT_FUTURE,
        }

        /// <summary>
        /// SetDayType only tells EBT_DIAMOND apart from the rest; every other value gives the coin
        /// icon when the day is today.
        /// </summary>
        public enum EBonusType
        {
            EBT_DIAMOND,
            EBT_COINS,
            EBT_CHECK,
            EBT_UNKNOWN,
        }

        [SerializeField]
        private UILabel _dayNumberLabel = null;
        [SerializeField]
        private UILabel _itemCount = null;
        [SerializeField]
        private UISprite _itemSprite = null;        
        [SerializeField]
        private UILabel _targetDayLabel = null;
        [SerializeField]
        private UISprite _targetDayBG = null;
        [SerializeField]
        private UISprite _lightAnimSprite = null;

        private void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }


        /// <summary>
        /// count is shown only for EDT_TODAY, and bonusType is read only in that case.
        /// </summary>
        public void SetDayType(EDayType dayType, EBonusType bonusType, int day, int count = 0)
        {
            // Every call starts from the hidden state, so a panel that was today before keeps no
            // highlight when it is set to another type.
            _itemCount.gameObject.SetActive(false);
            // The localized "Day" text is used as a format string with the day number as its
            // argument.
            _dayNumberLabel.text = string.Format(GameLocalizationManager.GetTranslateText("Day"), day);
            _targetDayLabel.gameObject.SetActive(false);
            _targetDayBG.gameObject.SetActive(false);
            _lightAnimSprite.gameObject.SetActive(false);
            switch (dayType)
            {
                case EDayType.EDT_PAST:
                    _itemSprite.spriteName = "check_icon";
                    break;                    
                case EDayType.EDT_TODAY:                    
                    _targetDayLabel.text = GameLocalizationManager.GetTranslateText("Today");
                    if (bonusType == EBonusType.EBT_DIAMOND)
                    {
                        _itemSprite.spriteName = "diamond_pack1";
                    }
                    else
                    {
                        _itemSprite.spriteName = "coin_pack1";
                    }
                    _lightAnimSprite.gameObject.SetActive(true);
                    _targetDayLabel.gameObject.SetActive( true );
                    _targetDayBG.gameObject.SetActive( true );
                    _itemCount.gameObject.SetActive(true);
                    _itemCount.text = count.ToString();
                    break;                    
                case EDayType.EDT_TOMORROW:
                    _itemSprite.spriteName = "item_bonus_icon";
                    _targetDayLabel.gameObject.SetActive( true );
                    _targetDayBG.gameObject.SetActive( true );
                    _targetDayLabel.text = GameLocalizationManager.GetTranslateText("Tomorrow");
                    break;
                case EDayType.EDT_FUTURE:
                    _itemSprite.spriteName = "item_bonus_icon";
                    break;
            }

            // Height is kept here, unlike the pop-up's prize sprite, which keeps width. For
            // example, y 60 becoming 40 after MakePixelPerfect gives a ratio of 1.5, restoring 60.
            var originalScale = _itemSprite.transform.localScale;
            _itemSprite.MakePixelPerfect();
            var scaleRatio = originalScale.y / _itemSprite.transform.localScale.y;
            _itemSprite.transform.localScale *= scaleRatio;

            
        }
    }
}
