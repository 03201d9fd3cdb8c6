/*
 * Types out a Text component's content one character at a time, with a caret after each typed
 * character except the last. Typing starts from Start, from OnEnable or from Apply, depending on
 * the flags and calls. Finished is raised after the final character's delay.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

namespace com.fenvito.blackbox.Gameplay.Hints
{
	[RequireComponent(typeof(Text))]
	public class TextTypingEffect : MonoBehaviour
	{
		public event Action Finished;

		private const string CaretSign = "▌";

		private const float TypeDelay = 0.06f;

		private Text _textComponent;

		private string _cachedString;

		private Coroutine _typingCoroutine;

		public bool ApplyOnStart;
		public bool ApplyOnEnable;

		private void Awake()
		{
			_textComponent = GetComponent<Text>();
		}

		private void Start()
		{
			if (ApplyOnStart)
			{
				Apply();
			}
		}

		private void OnEnable()
		{
			if (ApplyOnEnable)
			{
				Apply();
			}
		}

		public void SetTextAndApply(string text)
		{
			// A null or empty argument keeps the current text and just restarts typing.
			if (!string.IsNullOrEmpty(text))
			{
				_textComponent.text = text;
				_cachedString = text;
			}
			Apply();
		}

		public void Apply()
		{
			if (_typingCoroutine != null)
			{
				StopCoroutine(_typingCoroutine);
				// Puts the full text back, because TypeText reads whatever the component holds.
				_textComponent.text = _cachedString;
			}
			_typingCoroutine = StartCoroutine(TypeText());
		}

		/// <summary>
		/// Example for "Hi": the caret alone, then "H▌", then "Hi", with 0.06 s between steps, so
		/// (length + 1) × 0.06 s in total. Each step removes the last character, which is the caret
		/// added before it.
		/// </summary>
		private IEnumerator TypeText()
		{
			_cachedString = _textComponent.text;
			_textComponent.text = string.Empty;
			
			WaitForSeconds waiter = new WaitForSeconds(TypeDelay);

			_textComponent.text += CaretSign;
			yield return waiter;

			for (int i = 0; i < _cachedString.Length; ++i)
			{
				int length = _textComponent.text.Length;
				_textComponent.text = _textComponent.text.Remove(length - 1);
				_textComponent.text += _cachedString[i];
				if (i < _cachedString.Length - 1)
				{
					_textComponent.text += CaretSign;
				}
				yield return waiter;
			}

			if (Finished != null)
			{
				Finished();
			}

			_cachedString = string.Empty;
			_typingCoroutine = null;
		}

		/// <summary>
		/// Restores the full string if typing is interrupted. If typing finished or never started,
		/// the text is left as it is.
		/// </summary>
		private void OnDisable()
		{
			if (_typingCoroutine != null)
			{
				StopCoroutine(_typingCoroutine);
				_typingCoroutine = null;
				_textComponent.text = _cachedString;
			}
			_cachedString = string.Empty;
		}
	}
}
