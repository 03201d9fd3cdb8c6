/*
 * Sets a CircleCollider2D's radius from its RectTransform's rect on Start and whenever the rect's
 * dimensions change. Components are looked up on first use.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace com.fenvito.blackbox.Framework.Physics
{
	[ExecuteInEditMode]
	[RequireComponent( typeof ( RectTransform ) )]
	[RequireComponent( typeof ( CircleCollider2D ) )]
	public class CircleCollider2DResizer : UIBehaviour
	{
		#region Fields

		RectTransform _rectTransform;
		CircleCollider2D _circleCollider;

		#endregion
		#region MonoBehaviour

		protected override void Start()
		{
			base.Start();

			Resize();
		}

		protected override void OnRectTransformDimensionsChange()
		{
			base.OnRectTransformDimensionsChange();

			Resize();
		}

		#endregion
		#region Methods

		void Resize()
		{
			if( _rectTransform == null )
				_rectTransform = GetComponent<RectTransform>();
			if( _circleCollider == null )
				_circleCollider = GetComponent<CircleCollider2D>();

			// Averages half the width and half the height. For example, a 100x60 rect gives (50 +
			// 30) / 2 = 40, so a non-square rect gets a circle between its inner and outer fits.
			_circleCollider.radius = ( _rectTransform.rect.width / 2 + _rectTransform.rect.height / 2 ) / 2;
		}

		#endregion
	}
}
