/*
 * Shows and hides a credits panel by sliding its scroll content up from 5000 units below its rest
 * position while fading a CanvasGroup in, and doing the reverse on close. Open and Close each turn
 * InputBlock on and start a coroutine that waits out the tween before turning it off again. The
 * scroll rect is only interactive between a finished reveal and the start of a close.
 */
using DG.Tweening;
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.Credits
{
	public class CreditsScreen : MonoBehaviour
	{
		private const float ScrollContentYOffset = 5000f;
		
		private CanvasGroup _canvasGroup;

		[SerializeField] private Shop.CustomScrollRect _scrollRect;
		[SerializeField] private float _revealTime;
		[SerializeField] private float _closeTime;

		private void Awake()
		{
			_canvasGroup = GetComponent<CanvasGroup>();
			_scrollRect.enabled = false;
			_scrollRect.content.anchoredPosition = Vector2.down * ScrollContentYOffset;
			_canvasGroup.alpha = 0f;
			gameObject.SetActive(false);
		}

		public void Open()
		{
			InputBlock.Instance.Activate(true);
			gameObject.SetActive(true);
			// The start state is reset on every open, not just in Awake, so each reveal plays from
			// the same offset and alpha.
			_canvasGroup.alpha = 0f;
			_scrollRect.content.anchoredPosition = Vector2.down * ScrollContentYOffset;
			StartCoroutine(OpenRoutine());
		}

		[JetBrains.Annotations.UsedImplicitly]
		public void OpenLink()
		{
			Application.OpenURL(LinksKeeper.Instance.IdlersLink);
		}

		private System.Collections.IEnumerator OpenRoutine()
		{
			_scrollRect.content.DOAnchorPosY(0f, _revealTime, true);
			_canvasGroup.DOFade(1f, _revealTime);
			yield return new WaitForSeconds(_revealTime);
			// Snaps to the exact end position and clears leftover inertia, so the list is at rest
			// when scrolling is enabled.
			_scrollRect.content.anchoredPosition = Vector2.zero;
			_scrollRect.velocity = Vector2.zero;
			_scrollRect.enabled = true;
			InputBlock.Instance.Activate(false);
		}

		[JetBrains.Annotations.UsedImplicitly]
		public void Close()
		{
			InputBlock.Instance.Activate(true);
			_scrollRect.enabled = false;
			StartCoroutine(CloseRoutine());
		}

		private System.Collections.IEnumerator CloseRoutine()
		{
			// Unlike the reveal, this tween is not given the snapping flag.
			_scrollRect.content.DOAnchorPosY(-ScrollContentYOffset, _closeTime);
			_canvasGroup.DOFade(0f, _closeTime);
			yield return new WaitForSeconds(_closeTime);
			gameObject.SetActive(false);
			InputBlock.Instance.Activate(false);
		}
	}
}
