/*
 * Locks a Text at the size best fit picks. When the text changes, best fit is switched on. On the
 * next Update the generator's chosen size is copied into fontSize and best fit is switched off
 * again, so the size stays fixed until the content changes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace com.fenvito.blackbox.Engine.Texts
{
	[ExecuteInEditMode]
	public class TextBestFitExtension : UIBehaviour
	{
		#region Fields

		Text _textComp;
		string _prevText = string.Empty;

		#endregion
		#region MonoBehaviour

		void Update()
		{
			if( _textComp == null )
				_textComp = GetComponent<Text>();
			if( _textComp == null )
				return;

			if( _textComp.resizeTextForBestFit )
			{
				_textComp.fontSize = _textComp.cachedTextGenerator.fontSizeUsedForBestFit;
				_textComp.resizeTextForBestFit = false;
			}

			if( _prevText == _textComp.text )
				return;

			_textComp.resizeTextForBestFit = true;
			_prevText = _textComp.text;
		}

		#endregion
	}
}
