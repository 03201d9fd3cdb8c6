/*
 * Keeps a BoxCollider's width and height equal to its RectTransform's rect, resizing on Start and
 * whenever the rect's dimensions change. The collider's depth and its center are not touched.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace com.fenvito.blackbox.Framework.Physics
{
	[ExecuteInEditMode]
	[RequireComponent( typeof ( RectTransform ) )]
	[RequireComponent( typeof ( BoxCollider ) )]
	public class BoxColliderResizer : UIBehaviour
	{
		#region Fields

		RectTransform _rectTransform;
		BoxCollider _boxCollider;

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
				_boxCollider = GetComponent<BoxCollider>();

			var colliderSize = (Vector3)_rectTransform.rect.size;
			// The rect has no depth, so the cast gives z = 0. Copying the current z back keeps the
			// collider's existing thickness.
			colliderSize.z = _boxCollider.size.z;
			_boxCollider.size = colliderSize;
		}

		#endregion
	}
}
