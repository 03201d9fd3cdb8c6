using com.fenvito.blackbox.Framework.Events;
using com.fenvito.blackbox.Gameplay.Events;
using com.fenvito.blackbox.Gameplay.Purchases;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using com.fenvito.blackbox.Core;
using com.fenvito.blackbox.Utils;

namespace com.fenvito.blackbox.Gameplay.UI.Dialogs
{
    /// <summary>
    /// Creates dialogs as children of Container, so the number of children there equals the number
    /// of open dialogs.
    /// </summary>
    public class DialogSystem : MonoSingleton<DialogSystem>
    {
		public Canvas Container;

		public GenericDialog GenericDialog;
        public GenericDialog GoldHintDialog;
        public GenericDialog PurchasePackDialog;

		/// <summary>
		/// If delay is greater than 0, the dialog is created at once but shown and configured only
		/// after the wait. The returned instance is therefore not yet initialized. A dimAmount above
		/// 0 darkens what lies behind the dialog; closeOnClickOutside hides it on a tap beside it.
		/// </summary>
		public static GenericDialog ShowGenericDialog(GenericDialogConfiguration config, float delay = 0f, bool blockInputDuringDelay = true, float dimAmount = 0f, bool closeOnClickOutside = false)
        {
            // Deactivating the prefab means the clone starts inactive, so its Awake and OnEnable
            // wait until Show. The prefab is then switched back on.
            Instance.GenericDialog.gameObject.SetActive(false);
            var dialog = Instantiate(Instance.GenericDialog);
            Instance.GenericDialog.gameObject.SetActive(true);
            if (dimAmount > 0f || closeOnClickOutside)
            {
                AddBackdrop(dialog, dimAmount, closeOnClickOutside);
            }

            if (delay > 0f)
            {
                // Input stays blocked until the delayed callback runs. If that callback never
                // fires, input stays blocked.
                if (blockInputDuringDelay)
                {
                    MonoSingleton<InputBlock>.Instance.Activate(true);
                }

                Instance.WaitForSeconds(delay, () =>
                {
                    // Show comes before Initialize here, while ShowGoldHintDialog does the
                    // opposite.
                    dialog.Show();
                    dialog.Initialize(config);
                    if (blockInputDuringDelay)
                    {
                        MonoSingleton<InputBlock>.Instance.Activate(false);
                    }

                });
            }
            else
            {
                dialog.Show();
                dialog.Initialize(config);
            }

            return dialog;
        }

        public static GenericDialog ShowGoldHintDialog(GenericDialogConfiguration configuration)
        {
            var dialog = Instantiate(Instance.GoldHintDialog);
            dialog.Initialize(configuration);
            dialog.Show();
            return dialog;
        }

        /// <summary>
        /// Reports the offer when the dialog hides. It counts as canceled unless the first button
        /// was pressed.
        /// </summary>
        public static GenericDialog ShowPurchasePackDialog(int packId)
        {
            var purchaseCanceled = true;
            var config = new PurchasePackDialogConfiguration(LevelPacksStorage.GetPackById(packId));
            // This assumes the pack configuration has at least one button, and that the first one
            // is purchase.
            config.Buttons[0].Action += () => purchaseCanceled = false;

            var dialog = Instantiate(Instance.PurchasePackDialog);
            dialog.Initialize(config);
            dialog.Show();
            // Subscribed after Show, so an immediate hide would not be reported. The flag is read
            // when the event fires.
            dialog.Hidden += () => EventSystem.Dispatch(new LevelPackOfferShown(packId, purchaseCanceled));

            return dialog;
        }

        public static int GetActiveDialogsCount()
        {
            // This counts every child of Container, including anything that is not a dialog.
            return Instance.Container.transform.childCount;
        }

        /// <summary>
        /// Puts a black image of alpha dimAmount behind the dialog's content, stretched over the
        /// dialog's root (which covers the screen, as it takes the pointer for the drag). A tap on
        /// it is a tap beside the content; it goes away once the dialog hides.
        /// </summary>
        private static void AddBackdrop(GenericDialog dialog, float dimAmount, bool closeOnClickOutside)
        {
            var backdrop = new GameObject("Backdrop", typeof(RectTransform), typeof(Image));
            var rect = (RectTransform)backdrop.transform;
            rect.SetParent(dialog.transform, false);
            rect.SetAsFirstSibling();
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.sizeDelta = Vector2.zero;
            backdrop.GetComponent<Image>().color = new Color(0f, 0f, 0f, dimAmount);
            if (closeOnClickOutside)
            {
                backdrop.AddComponent<Button>().onClick.AddListener(dialog.Hide);
            }
            dialog.Hidden += () => backdrop.SetActive(false);
        }

        private static GenericDialog Instantiate(GenericDialog dialogPrefab)
        {
            // Places the clone at the container's position with no rotation, parented under
            // Container.
            return Object.Instantiate(dialogPrefab, Instance.Container.transform.position, Quaternion.identity, Instance.Container.transform);
        }
    }
}
