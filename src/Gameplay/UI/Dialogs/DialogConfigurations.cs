/*
 * Builds the game's dialog content: each public static field is one prebuilt
 * GenericDialogConfiguration whose title, message and button labels are looked up by key through
 * the LocalizationManager singleton, while the Create methods build a fresh configuration on each
 * call from runtime input. Static field initializers run once, in declaration order, before the
 * class is first used, so their text keeps the language active at that moment and each is a single
 * shared instance handed to DialogSystem. Button actions either go back through DialogSystem, as
 * the unlock offer and the share flow do, or call BackToMap.
 */
using System.Linq;
using com.fenvito.blackbox.Framework.Utils;
using com.fenvito.blackbox.Gameplay.Purchases;
using com.fenvito.blackbox.Localization;
using JetBrains.Annotations;
using UnityEngine;
using com.fenvito.blackbox.Gameplay.Levels.Requirements;
using com.fenvito.blackbox.Gameplay.Socials;
using com.fenvito.blackbox.Framework.Core;
using com.fenvito.blackbox.Framework.Events;
using com.fenvito.blackbox.Framework.Extensions;
using com.fenvito.blackbox.Gameplay.Events;
using com.fenvito.blackbox.Core;
using com.fenvito.blackbox.PlatformToolkit;
using com.fenvito.blackbox.Utils;

namespace com.fenvito.blackbox.Gameplay.UI.Dialogs
{
	public class DialogConfigurations
    {
        /// <summary>
        /// Localization keys, not text: CreateThanksForSharingNoRewardDialog resolves one of these
        /// five on each call, so adding a key here adds a possible message without other changes.
        /// </summary>
        private static readonly string[] ThanksForShareMessages = new []
        {
            "Dialog.ThanksForShare.Message1",
            "Dialog.ThanksForShare.Message2",
            "Dialog.ThanksForShare.Message3",
            "Dialog.ThanksForShare.Message4",
            "Dialog.ThanksForShare.Message5"
        };

		/// <summary>
		/// A property rather than a field, so the subject is looked up in the current language on
		/// every read; the Share dialog passes it to the game request.
		/// </summary>
		public static string ShareSubject
		{
			get { return MonoSingleton<LocalizationManager>.Instance.GetString("ShareActivity.ShareSubject"); }
		}

		public static string ShareText
		{
			// Puts the localized text on the first line and the ShareLink from the LinksKeeper
			// asset on the second; both are read again each time the property is read.
			get { return string.Format("{0}\n{1}", MonoSingleton<LocalizationManager>.Instance.GetString("ShareActivity.ShareText"), ScriptableSingleton<LinksKeeper>.Instance.ShareLink); }
		}

        /// <summary>
        /// Like every static field here, it is built once when the class is initialized, so its
        /// strings keep the language active then and the same instance is reused for every show.
        /// </summary>
        public static GenericDialogConfiguration LevelIsNotSupportedByDevice = new GenericDialogConfiguration
        {
            Message = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.LevelIsNotSupportedByDevice.Message"),
            Buttons = new[]
            {
                new ButtonConfiguration
                {
                    // The single button runs BackToMap, so closing this dialog through it also
                    // starts the map reveal.
                    Label = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.LevelIsNotSupportedByDevice.Button"),
                    Action = BackToMap
                }
            }
        };

        /// <summary>
        /// Two buttons: the first goes back to the map and the second calls
        /// InternetConnection.ForceCheck; there is no OnHideAction.
        /// </summary>
        public static GenericDialogConfiguration NoInternetConnection = new GenericDialogConfiguration
        {
            Title = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.NoConnection.Title"),
            Message = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.NoConnection.Message"),
            Buttons = new[]
            {
                new ButtonConfiguration
                {
                    Label = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.Common.Back"),
                    Action = BackToMap
                },
                new ButtonConfiguration
                {
                    Label = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.NoConnection.Retry"),
                    Action = InternetConnection.ForceCheck
                }
            }
        };

        /// <summary>
        /// Offers only a way back: its one button runs BackToMap, the same handler as the
        /// not-supported and no-connection dialogs.
        /// </summary>
        public static GenericDialogConfiguration NoDefaultRecognizerFound = new GenericDialogConfiguration
        {
            Title = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.NoDefaultRecognizerFound.Title"),
            Message = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.NoDefaultRecognizerFound.Message"),
            Buttons = new[]
            {
                new ButtonConfiguration
                {
                    Label = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.Common.Back"),
                    Action = BackToMap
                }
            }
        };

        /// <summary>
        /// Neither button carries an Action in this configuration; Cancel is at index 0 and Yes at
        /// index 1.
        /// </summary>
        public static GenericDialogConfiguration HintRevealForSolvedChallenge = new GenericDialogConfiguration
        {
            Title = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.AlreadySolved.Title"),
            Message = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.AlreadySolved.Message"),
            Buttons = new[]
            {
                new ButtonConfiguration
                {
                    Label = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.Common.Cancel")
                },
                new ButtonConfiguration
                {
                    Label = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.Common.Yes")
                }
            }
        };

        /// <summary>
        /// A single OK button with no Action; because Buttons is set, ConfirmationRequired keeps
        /// its default of true when GenericDialog.Initialize reads it.
        /// </summary>
        public static GenericDialogConfiguration NotEnoughCreditsForHintReveal = new GenericDialogConfiguration
        {
            Message = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.NotEnoughCredits.Message"),
            Buttons = new[]
            {
                new ButtonConfiguration
                {
                    Label = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.Common.Ok")
                },
            }
        };

        /// <summary>
        /// Two buttons, neither with an Action; the second has an empty label.
        /// </summary>
        public static GenericDialogConfiguration GoldHintRevealDialog = new GenericDialogConfiguration
        {
            Title = string.Empty,
            Message = MonoSingleton<LocalizationManager>.Instance.GetString("HintScreen.LearnMoreDialog.Message"),
            Buttons = new []
            {
                new ButtonConfiguration
                {
                    // The price is literal text appended after the localized word, giving
                    // "<UnlockButton text> $2.99", so it is neither translated nor formatted per
                    // locale.
                    Label = string.Format("{0} $2.99", MonoSingleton<LocalizationManager>.Instance.GetString("HintScreen.LearnMoreDialog.UnlockButton")),
                },
                new ButtonConfiguration
                {
                    Label = string.Empty,
                }
            }
        };

        /// <summary>
        /// No Buttons array, so GenericDialog.Initialize sets ConfirmationRequired to false despite
        /// the field's default of true. The Share dialog shows this instance after a successful
        /// request.
        /// </summary>
        public static GenericDialogConfiguration ThanksForSharingWithReward = new GenericDialogConfiguration
        {
            Message = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.ThanksForSharing.Message")
        };

        /// <summary>
        /// A method, not a field, so every call builds a new configuration and resolves the key
        /// returned by Random() over ThanksForShareMessages at that moment; it has no buttons, so
        /// confirmation is never required.
        /// </summary>
        public static GenericDialogConfiguration CreateThanksForSharingNoRewardDialog()
        {
            return new GenericDialogConfiguration
            {
                Message = MonoSingleton<LocalizationManager>.Instance.GetString(ThanksForShareMessages.Random())
            };
        }

        /// <summary>
        /// Builds a fresh incomplete-challenges dialog for the given requirements. Packs are
        /// fetched by requirementsHandler.RequirementsId once, at build time; when one or more
        /// match, an unlock button follows OK, otherwise OK is the only button.
        /// </summary>
        public static GenericDialogConfiguration CreateUnlockLevelsOffer(LevelRequirementsHandler requirementsHandler)
        {
            var unlockPacks = LevelPacksStorage.GetPacksByRequirements(requirementsHandler.RequirementsId);
            var config = new GenericDialogConfiguration
            {
                Title = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.IncompleteChallenges.Title"),
                Message = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.IncompleteChallenges.Message")
            };

            var okButton = new ButtonConfiguration
            {
                Label = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.Common.Ok")
            };

            // With Count 0 the unlock button is left out, which also keeps the First() call in its
            // lambda from running on an empty collection.
            if (unlockPacks.Count > 0)
            {
                // The lambda captures unlockPacks and calls First() only when the button is
                // pressed, then opens the purchase dialog for that pack's Id;
                // ShowPurchasePackDialog dispatches LevelPackOfferShown when that dialog hides.
                var unlockButton = new ButtonConfiguration
                {
                    Label = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.IncompleteChallenges.Button"),
                    Action = () => DialogSystem.ShowPurchasePackDialog(unlockPacks.First().Id)
                };
                // OK is at index 0 and unlock at index 1.
                config.Buttons = new[] { okButton, unlockButton };
            }
            else
            {
                config.Buttons = new[] { okButton };
            }

            return config;
        }

        /// <summary>
        /// Builds the permissions prompt for one handler. The message is the localized prefix, a
        /// space, then the unsatisfied permissions joined with ", ", so A, B, C gives
        /// "&lt;prefix&gt; A, B, C". Aggregate has no seed, so UnsatisfiedPermissions must hold at
        /// least one item or it throws InvalidOperationException.
        /// </summary>
        public static GenericDialogConfiguration CreatePermissionsRequest(LevelRequirementsHandler requirementsHandler)
        {
            return new GenericDialogConfiguration
            {
                Title = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.PermissionsRequest.Title"),
                Message = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.PermissionsRequest.Message") + " " +
                          requirementsHandler.UnsatisfiedPermissions.Select(p => p.ToString()).Aggregate((s1, s2) => s1 + ", " + s2),
                Buttons = new[]
                {
                    new ButtonConfiguration
                    {
                        // OK runs the handler's RequestPermissions with PostponedActionInvocation
                        // set; ConfirmationRequired is cleared below, so the dialog needs no
                        // confirmation even though it has a button.
                        Label = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.Common.Ok"),
                        Action = requirementsHandler.RequestPermissions,
                        PostponedActionInvocation = true
                    }
                },
                ConfirmationRequired = false
            };
        }

        /// <summary>
        /// Message only, with no buttons, so it needs no confirmation once initialized.
        /// </summary>
        public static GenericDialogConfiguration ThanksForSharingScreenshot = new GenericDialogConfiguration
        {
            Message = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.ThanksForSharingScreenshot.Message")
        };

        /// <summary>
        /// One Claim button with an explicit color from ToColor and no Action.
        /// </summary>
        public static GenericDialogConfiguration ShareRewardDialog = new GenericDialogConfiguration
        {
            Message = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.ShareReward.Message"),
            Buttons = new[]
            {
                new ButtonConfiguration
                {
                    Label = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.Common.Claim"),
                    Color = 0x2ECC71.ToColor()
                },
            }
        };

        /// <summary>
        /// Continue first and Cancel second, each with its own ToColor value; neither has an Action
        /// in this configuration.
        /// </summary>
        public static GenericDialogConfiguration ShareScreenShotDetailsDialog = new GenericDialogConfiguration
        {
            Message = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.ShareScreenshot.Message"),
            Buttons = new[]
            {
                new ButtonConfiguration
                {
                    Label = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.ShareScreenshot.Continue"),
                    Color = 0x3B5998.ToColor()
                },
                new ButtonConfiguration
                {
                    Label = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.Common.Cancel"),
                    Color = 0xB4B4B4.ToColor()
                },
            }
        };

        /// <summary>
        /// Same button layout and color value as ShareRewardDialog, with its own message.
        /// </summary>
        public static GenericDialogConfiguration AppPromotionRewardDialog = new GenericDialogConfiguration
        {
            Message = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.AppPromotionReward.Message"),
            Buttons = new[]
            {
                new ButtonConfiguration
                {
                    Label = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.Common.Claim"),
                    Color = 0x2ECC71.ToColor()
                },
            }
        };

        /// <summary>
        /// Has a title and one OK button with no Action.
        /// </summary>
        public static GenericDialogConfiguration ShareErrorDialog = new GenericDialogConfiguration
        {
            Title = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.ShareError.Title"),
            Message = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.ShareError.Message"),
            Buttons = new[]
            {
                new ButtonConfiguration
                {
                    Label = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.Common.Ok")
                }
            }
        };

        /// <summary>
        /// Message-only dialogs like this one have no Buttons, so GenericDialog.Initialize never
        /// marks them as requiring confirmation.
        /// </summary>
        public static GenericDialogConfiguration WelcomeHomeDialog = new GenericDialogConfiguration
        {
            Message = MonoSingleton<LocalizationManager>.Instance.GetString("Tutorial.Dialog.WelcomeHome.Message")
        };

        public static GenericDialogConfiguration WelcomeBackDialog = new GenericDialogConfiguration
        {
            Message = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.WelcomeBack.Message")
        };

        /// <summary>
        /// Unlike the welcome dialogs, it carries a Claim button with the same color value as the
        /// other Claim buttons.
        /// </summary>
        public static GenericDialogConfiguration LongTimeNoSeeDialog = new GenericDialogConfiguration
        {
            Message = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.LongTimeNoSee.Message"),
            Buttons = new[]
            {
                new ButtonConfiguration
                {
                    Label = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.Common.Claim"),
                    Color = 0x2ECC71.ToColor()
                },
            }
        };

        /// <summary>
        /// Seven message-only tutorial steps, one field each, keyed FueTutorial.Dialog1 to Dialog7;
        /// none has buttons.
        /// </summary>
        public static GenericDialogConfiguration FueTutorialDialog1 = new GenericDialogConfiguration
        {
            Message = MonoSingleton<LocalizationManager>.Instance.GetString("FueTutorial.Dialog1")
        };

        public static GenericDialogConfiguration FueTutorialDialog2 = new GenericDialogConfiguration
        {
            Message = MonoSingleton<LocalizationManager>.Instance.GetString("FueTutorial.Dialog2")
        };

        public static GenericDialogConfiguration FueTutorialDialog3 = new GenericDialogConfiguration
        {
            Message = MonoSingleton<LocalizationManager>.Instance.GetString("FueTutorial.Dialog3")
        };

        public static GenericDialogConfiguration FueTutorialDialog4 = new GenericDialogConfiguration
        {
            Message = MonoSingleton<LocalizationManager>.Instance.GetString("FueTutorial.Dialog4")
        };

        public static GenericDialogConfiguration FueTutorialDialog5 = new GenericDialogConfiguration
        {
            Message = MonoSingleton<LocalizationManager>.Instance.GetString("FueTutorial.Dialog5")
        };

        public static GenericDialogConfiguration FueTutorialDialog6 = new GenericDialogConfiguration
        {
            Message = MonoSingleton<LocalizationManager>.Instance.GetString("FueTutorial.Dialog6")
        };

        public static GenericDialogConfiguration FueTutorialDialog7 = new GenericDialogConfiguration
        {
            Message = MonoSingleton<LocalizationManager>.Instance.GetString("FueTutorial.Dialog7")
        };

        /// <summary>
        /// No comes first and Yes second; neither has an Action in this configuration.
        /// </summary>
        public static GenericDialogConfiguration DontTouch15SecLevelDialog = new GenericDialogConfiguration
        {
            Message = MonoSingleton<LocalizationManager>.Instance.GetString("DontTouch15SecLevel.Dialog.Message"),
            Buttons = new[]
            {
                new ButtonConfiguration
                {
                    Label = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.Common.No")
                },
                new ButtonConfiguration
                {
                    Label = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.Common.Yes")
                },
            }
        };

        /// <summary>
        /// This dialog and the pack-unlocked and NewLevelsUnlocked notices after it differ only by
        /// message key.
        /// </summary>
        public static GenericDialogConfiguration DiscoveryPackUnlocked = new GenericDialogConfiguration
        {
            Message = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.DiscoveryPackUnlocked.Message")
        };

        public static GenericDialogConfiguration EurekaPackUnlocked = new GenericDialogConfiguration
        {
            Message = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.EurekaPackUnlocked.Message")
        };

        public static GenericDialogConfiguration PerplexingPackUnlocked = new GenericDialogConfiguration
        {
            Message = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.PerplexingPackUnlocked.Message")
        };

        public static GenericDialogConfiguration NewLevelsUnlocked = new GenericDialogConfiguration
        {
            Message = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.NewLevels.Message")
        };

        /// <summary>
        /// ThanksForSupportDialog and WentOverboardDialog use the same Claim layout as
        /// ShareRewardDialog.
        /// </summary>
        public static GenericDialogConfiguration ThanksForSupportDialog = new GenericDialogConfiguration
        {
            Message = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.ThanksForSupport.Message"),
            Buttons = new[]
            {
                new ButtonConfiguration
                {
                    Label = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.Common.Claim"),
                    Color = 0x2ECC71.ToColor()
                },
            }
        };

        public static GenericDialogConfiguration WentOverboardDialog = new GenericDialogConfiguration
        {
            Message = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.WentOverboard.Message"),
            Buttons = new[]
            {
                new ButtonConfiguration
                {
                    Label = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.Common.Claim"),
                    Color = 0x2ECC71.ToColor()
                }
            }
        };

        /// <summary>
        /// HintSpoilerDialog through MapTapsAchievComplete are message-only, so none of them needs
        /// confirmation after Initialize.
        /// </summary>
        public static GenericDialogConfiguration HintSpoilerDialog = new GenericDialogConfiguration
        {
            Message = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.HintSpoiler.Message")
        };

        public static GenericDialogConfiguration MapOverdragsFirstStage = new GenericDialogConfiguration
        {
            Message = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.MapOverdrags.FirstStage")
        };

        public static GenericDialogConfiguration MapOverdragsSecondStage = new GenericDialogConfiguration
        {
            Message = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.MapOverdrags.SecondStage")
        };

        public static GenericDialogConfiguration MapOverdragsComplete = new GenericDialogConfiguration
        {
            Message = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.MapOverdrags.Complete")
        };

        public static GenericDialogConfiguration MapTapsAchievComplete = new GenericDialogConfiguration
        {
            Message = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.MapTaps.Message")
        };

        /// <summary>
        /// ConfirmationRequired is set to false here although a button exists, and Initialize keeps
        /// it false; the Rate button has no Action in this configuration.
        /// </summary>
        public static GenericDialogConfiguration RateUs = new GenericDialogConfiguration
        {
            Title = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.RateUs.Title"),
            Message = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.RateUs.Message"),
            Buttons = new []
            {
                new ButtonConfiguration
                {
                    Label = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.RateUs.Button"),
                    Color = 0xEADB07FF.ToColor()
                },
            },
            ConfirmationRequired = false
        };

		/// <summary>
		/// The only static dialog whose button acts by itself: when pressed, it sends a game
		/// request with ShareText as the text and ShareSubject as the subject, both read at press
		/// time. ConfirmationRequired is off.
		/// </summary>
		public static GenericDialogConfiguration Share = new GenericDialogConfiguration
		{
			Title = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.Share.Title"),
			Message = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.Share.Message"),
			Buttons = new[]
			{
				new ButtonConfiguration
				{
					Label = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.Share.Button"),
					Color = 0xFFB127FF.ToColor(),
					Action = () =>
					{
						// The callback receives a success flag; on false nothing is dispatched or
						// shown.
						FacebookConnector.GameRequest(ShareText, ShareSubject, success =>
						{
							if (success)
							{
								EventSystem.Dispatch<ShareCompleted>();
								// The shared ThanksForSharingWithReward instance is read when the
								// callback runs and is shown with ShowGenericDialog's defaults: no
								// delay, no backdrop and no closing on an outside tap.
								DialogSystem.ShowGenericDialog(ThanksForSharingWithReward);
							}
						});
					}
				}
			},
			ConfirmationRequired = false
		};

        /// <summary>
        /// One log-in button with an explicit color and no Action; ConfirmationRequired is off.
        /// </summary>
        public static GenericDialogConfiguration Leaderboard = new GenericDialogConfiguration
        {
            Title = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.LeaderboardFB.Title"),
            Message = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.LeaderboardFB.Message"),
            Buttons = new[]
            {
                new ButtonConfiguration
                {
                    Label = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.LogIn.Button"),
                    Color = 0x4267B2.ToColor()
                },
            },
            ConfirmationRequired = false
        };

        /// <summary>
        /// Back handler shared by the not-supported, no-connection and no-recognizer dialogs. It
        /// takes the transition controller from the level loader's transition group, activates it,
        /// calls RevealMap on it, and then shows the map with true.
        /// </summary>
        private static void BackToMap()
        {
            // Reached through GameApplication.Instance on each call, so it uses whichever level
            // loader is current when the button is pressed.
            var transitionController = GameApplication.Instance.LevelLoader.TransitionGroup.TransitionController;
            transitionController.Activate();
            transitionController.RevealMap();
            GameApplication.Instance.Map.Show(true);
        }
    }
}
