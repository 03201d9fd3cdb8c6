/*
 * Fills a dialog's widgets from a GenericDialogConfiguration and wires its buttons to the given
 * BasicDialog. The icon, title and note are hidden when their values are missing, and the title is
 * shown in upper case. Configured buttons map by index onto slots, and each click runs its action
 * and hides the dialog. A handler on the dialog's Hidden event runs the configuration's hide
 * action once and then unsubscribes itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using com.fenvito.blackbox.Utils;

namespace com.fenvito.blackbox.Gameplay.UI.Dialogs
{
	public class GenericDialogView : MonoBehaviour
	{
		public DialogHeaderView	Header;
		public Text				Title;
		public Text				Message;
		public Text				Note;
		
		public ButtonView		GeneralButton;
		public ButtonView		LeftButton;
		public ButtonView		RightButton;

		public virtual void ApplyConfiguration(BasicDialog dialog, GenericDialogConfiguration configuration)
		{
			if (Header != null)
			{
				if (configuration.Icon == null)
				{
					Header.gameObject.SetActive(false);
				}
				else
				{
					Header.gameObject.SetActive(true);
					Header.Icon.sprite = configuration.Icon;
				}
			}


			if (string.IsNullOrEmpty(configuration.Title))
			{
				Title.gameObject.SetActive(false);
			}
			else
			{
				Title.gameObject.SetActive(true);
				Title.text = configuration.Title.ToUpper();
			}

			Message.text = configuration.Message;

			if (string.IsNullOrEmpty(configuration.Note))
			{
				Note.gameObject.SetActive(false);
			}
			else
			{
				Note.gameObject.SetActive(true);
				Note.text = configuration.Note;
			}

			var buttons = new List<ButtonView> { LeftButton, RightButton };
			// With exactly one configured button the order is General, Left, Right, so that button
			// lands on GeneralButton. Otherwise the order is Left, Right, General: two buttons use
			// the side slots, and a third uses GeneralButton.
			buttons.Insert(configuration.Buttons != null && configuration.Buttons.Length == 1 ? 0 : 2, GeneralButton);

			
			for (int i = 0; i < buttons.Count; i++)
			{
				if (configuration.Buttons != null && configuration.Buttons.Length > i)
				{
					// Copies the loop counter so each click handler reads its own entry, not the
					// final value of i.
					int index = i;
					buttons[i].gameObject.SetActive(true);
					buttons[i].Label.text = configuration.Buttons[i].Label;

					if (configuration.Buttons[i].IsColorized())
					{
						buttons[i].Button.GetComponent<Image>().color = configuration.Buttons[i].Color;
					}

					// Clearing old listeners stops a reused view from firing handlers left by an
					// earlier configuration.
					buttons[i].Button.onClick.RemoveAllListeners();
					buttons[i].Button.onClick.AddListener(() =>
					{ 
					 	ButtonConfiguration buttonConfig = configuration.Buttons[index];
						
						if (buttonConfig.PostponedActionInvocation)
						{
							Action callback = null;

							// The handler removes itself from Destroyed after running, so the
							// action runs once, after the dialog is gone.
							callback = () =>
							{
								buttonConfig.Action.SafeInvoke();

								if (dialog != null)
								{
									dialog.Destroyed -= callback;
								}
							};

							dialog.Destroyed += callback;
							dialog.Hide();
						}
						else
						{
							buttonConfig.Action.SafeInvoke();
							dialog.Hide(); 
						}
					});
				}
				else if (buttons[i] != null)
				{
					buttons[i].gameObject.SetActive(false);
				}
			}

			Action onHideCallback = null;

			onHideCallback = () =>
			{
				configuration.OnHideAction.SafeInvoke();

				if (dialog != null)
				{
					dialog.Hidden -= onHideCallback;
				}
			};

			dialog.Hidden += onHideCallback;
		}
	}
}
