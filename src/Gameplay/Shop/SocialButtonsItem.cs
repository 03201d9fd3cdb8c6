/*
 * Shows a row of social network buttons in the shop list, each opening a link held in the
 * LinksKeeper asset. Awake wires the buttons and leaves any button whose link is null or empty
 * non-interactable. The title is localized again on every enable.
 */
using com.fenvito.blackbox.Core;
using com.fenvito.blackbox.Framework.Core;
using com.fenvito.blackbox.Localization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace com.fenvito.blackbox.Gameplay.Shop
{
    public class SocialButtonsItem : UIBehaviour
    {
        [SerializeField]
        private Text _title;

        [SerializeField]
        private Button _fbButton;

        [SerializeField]
        private Button _instaButton;

        [SerializeField]
        private Button _twitterButton;

        [SerializeField]
        private Button _vkButton;

        protected override void Awake()
        {
            base.Awake();
            _fbButton.onClick.AddListener(OnFbButtonClick);
            _instaButton.onClick.AddListener(OnInstaButtonClick);
            _twitterButton.onClick.AddListener(OnTwitterButtonClick);
            _vkButton.onClick.AddListener(OnVkButtonClick);

            // Links are checked once here, so a link filled in later does not enable its button
            // until the item is created again.
            _fbButton.interactable = !string.IsNullOrEmpty(ScriptableSingleton<LinksKeeper>.Instance.FacebookLink);
            _instaButton.interactable = !string.IsNullOrEmpty(ScriptableSingleton<LinksKeeper>.Instance.InstagramLink);
            _twitterButton.interactable = !string.IsNullOrEmpty(ScriptableSingleton<LinksKeeper>.Instance.TwitterLink);
            _vkButton.interactable = !string.IsNullOrEmpty(ScriptableSingleton<LinksKeeper>.Instance.VkontakteLink);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Set on enable rather than in Awake, so a language change shows up the next time the
            // item is enabled.
            _title.text = MonoSingleton<LocalizationManager>.Instance.GetString("ShopScreen.SocialNetworks");
        }

        private void OnFbButtonClick()
        {
            // Each handler reads the link at click time, so it opens whatever value the asset
            // holds then.
            Application.OpenURL(ScriptableSingleton<LinksKeeper>.Instance.FacebookLink);
        }

        private void OnInstaButtonClick()
        {
            Application.OpenURL(ScriptableSingleton<LinksKeeper>.Instance.InstagramLink);
        }

        private void OnTwitterButtonClick()
        {
            Application.OpenURL(ScriptableSingleton<LinksKeeper>.Instance.TwitterLink);
        }

        private void OnVkButtonClick()
        {
            Application.OpenURL(ScriptableSingleton<LinksKeeper>.Instance.VkontakteLink);
        }
    }
}
