using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace com.fenvito.blackbox.Framework.UI
{
	/// <summary>
	/// Horizontal pager over a ScrollRect whose content holds one page per child, each as wide as
	/// the view. A drag moves the content; on release it glides to the nearest page, or to the next
	/// one in the drag's direction when the drag went past a share of a page.
	/// </summary>
	[RequireComponent( typeof( ScrollRect ) )]
	public class ScrollSnapRect : MonoBehaviour, IBeginDragHandler, IEndDragHandler
	{
		[SerializeField]
		float _snapSpeed = 10f;

		[SerializeField]
		float _swipeThreshold = 0.15f;

		ScrollRect _scrollRect;
		float _pageWidth;
		float _firstPagePosition;
		int _currentIndex;
		float _dragStartPosition;
		bool _snapping;

		/// <summary>
		/// Reads the pages from the scroll rect's content as it now stands on the current page.
		/// </summary>
		public void Init()
		{
			_scrollRect = GetComponent<ScrollRect>();
			var view = _scrollRect.viewport != null ? _scrollRect.viewport : (RectTransform)transform;
			_pageWidth = view.rect.width;
			_firstPagePosition = _scrollRect.content.anchoredPosition.x + _currentIndex * _pageWidth;
		}

		/// <summary>
		/// Shows that page at once, without the glide.
		/// </summary>
		public void SetCurrentElementIndex( int index )
		{
			if ( _scrollRect == null )
				Init();
			_currentIndex = Mathf.Clamp( index, 0, Mathf.Max( 0, PageCount - 1 ) );
			_snapping = false;
			SetContentPosition( PagePosition( _currentIndex ) );
		}

		/// <summary>
		/// The page shown, or being glided to; it changes when a drag ends, not during it.
		/// </summary>
		public int GetCurrentElementIndex()
		{
			return _currentIndex;
		}

		public void OnBeginDrag( PointerEventData eventData )
		{
			if ( _scrollRect == null )
				Init();
			_snapping = false;
			_dragStartPosition = _scrollRect.content.anchoredPosition.x;
		}

		public void OnEndDrag( PointerEventData eventData )
		{
			if ( _scrollRect == null || _pageWidth <= 0f )
				return;
			var position = _scrollRect.content.anchoredPosition.x;
			var index = Mathf.RoundToInt( ( _firstPagePosition - position ) / _pageWidth );
			var moved = position - _dragStartPosition;
			if ( index == _currentIndex && Mathf.Abs( moved ) > _pageWidth * _swipeThreshold )
			{
				// Content dragged left brings the next page in.
				index += moved < 0f ? 1 : -1;
			}
			_currentIndex = Mathf.Clamp( index, 0, Mathf.Max( 0, PageCount - 1 ) );
			_scrollRect.velocity = Vector2.zero;
			_snapping = true;
		}

		void Update()
		{
			if ( !_snapping )
				return;
			var target = PagePosition( _currentIndex );
			var position = Mathf.Lerp( _scrollRect.content.anchoredPosition.x, target, _snapSpeed * Time.unscaledDeltaTime );
			if ( Mathf.Abs( target - position ) < 0.5f )
			{
				position = target;
				_snapping = false;
			}
			SetContentPosition( position );
		}

		int PageCount
		{
			get { return _scrollRect.content.childCount; }
		}

		float PagePosition( int index )
		{
			return _firstPagePosition - index * _pageWidth;
		}

		void SetContentPosition( float x )
		{
			var content = _scrollRect.content;
			content.anchoredPosition = new Vector2( x, content.anchoredPosition.y );
		}
	}
}
