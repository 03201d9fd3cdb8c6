/*
 * Base component that carries a GraphicMask reference down the hierarchy. Each context puts a
 * context on every direct child: a GraphicMaskable where the child has a Graphic and a plain
 * context otherwise. It then gives that child its own Mask, so a change at the top cascades
 * through the setters. A context left with no mask removes itself. On enable without a mask, and
 * on reparenting, it takes the nearest ancestor context's mask.
 */
using com.fenvito.blackbox.Framework.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace com.fenvito.blackbox.Framework.UI.Masking
{
	[ExecuteInEditMode]
	public class GraphicMaskContext : MonoBehaviour
	{
		#region Fields

		/// <summary>
		/// Set in OnDestroy so that clearing Mask there does not ask for a second destroy of a
		/// component already being destroyed.
		/// </summary>
		bool _destroyed;

		GraphicMask _mask;

		#endregion
		#region Properties

		protected GraphicMask Mask
		{
			get
			{
				return _mask;
			}
			set
			{
				if( _mask != value )
				{
					// The arguments are evaluated left to right, so the old mask is passed first
					// and _mask is then assigned. Inside OnMaskChanged, Mask already returns the
					// new value.
					OnMaskChanged( _mask, _mask = value );
				}
			}
		}

		#endregion
		#region MonoBehaviour

		protected virtual void Awake()
		{
			
		}

		protected virtual void Start()
		{
			ProcessChildren();
		}

		protected virtual void OnEnable()
		{
			if( Mask == null )
			{
				FindMaskContextInParent();
			}
		}

		protected virtual void OnDisable()
		{

		}

		protected virtual void OnMaskChanged( GraphicMask prevMask, GraphicMask newMask )
		{
			// Children receive the new mask, or null, before this may destroy itself. A null
			// therefore removes the whole subtree of contexts.
			ProcessChildren();

			if( Mask == null && !_destroyed )
			{
				this.SafeDestroy();
			}
		}

		protected virtual void OnDestroy()
		{
			_destroyed = true;

			Mask = null;
		}

		protected virtual void OnTransformParentChanged()
		{
			FindMaskContextInParent();
		}

		protected virtual void OnTransformChildrenChanged()
		{
			ProcessChildren();
		}

		#endregion
		#region Methods

		void FindMaskContextInParent()
		{
			GraphicMaskContext ancestorMask = null;
			if( transform.parent != null )
			{
				// Starts at the parent because GetComponentInParent also checks the object itself
				// and would find this context.
				ancestorMask = transform.parent.GetComponentInParent<GraphicMaskContext>();
			}

			// With no ancestor context, or one without a mask, Mask becomes null and this context
			// removes itself.
			Mask = ancestorMask != null ? ancestorMask.Mask : null;
		}

		void ProcessChildren()
		{
			if( transform.childCount == 0 )
				return;

			foreach( Transform child in transform )
			{
				var maskable = child.GetComponent<Graphic>();
				var maskContext = child.GetComponent<GraphicMaskContext>();
				if( maskContext == null )
				{
					maskContext = maskable == null
					? child.gameObject.AddComponent<GraphicMaskContext>()
					: child.gameObject.AddComponent<GraphicMaskable>();
				}
				else if( maskable && !( maskContext is GraphicMaskable ) )
				{
					maskContext.SafeDestroy();
					maskContext = child.gameObject.AddComponent<GraphicMaskable>();
				}

				// The setter fires only on a change, so the cascade stops at children that already
				// hold this mask.
				maskContext.Mask = Mask;
			}
		}

		#endregion
	}
}
