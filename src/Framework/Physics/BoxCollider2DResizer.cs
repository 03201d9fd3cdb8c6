/*
 * Keeps a BoxCollider2D the same size as its RectTransform's rect. It resizes on Start and on
 * every change to the rect's dimensions, looking up both components on first use. Only size is
 * set; the collider's offset is left as is.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace com.fenvito.blackbox.Framework.Physics
{
	[ExecuteInEditMode]
	[RequireComponent( typeof ( RectTransform ) )]
	[RequireComponent( typeof ( BoxCollider2D ) )]
	public class BoxCollider2DResizer : UIBehaviour
	{
		#region Fields

		RectTransform _rectTransform;
		BoxCollider2D _boxCollider;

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
			if( _boxCollider == null )
				_boxCollider = GetComponent<BoxCollider2D>();

			_boxCollider.size = _rectTransform.rect.size;
		}

		#endregion
	}
}
