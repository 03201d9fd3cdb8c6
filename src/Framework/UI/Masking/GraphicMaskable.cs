/*
 * Context for objects with a Graphic. As the Graphic's material modifier, it swaps in the mask's
 * material instance while the mask exists and is enabled, and returns the original material
 * otherwise. It follows the current mask's Enabled event and marks the material dirty whenever the
 * mask toggles or changes. For an unsupported material it logs one warning until a supported
 * material is seen again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.fenvito.blackbox.Framework.UI.Masking
{
	[ExecuteInEditMode]
	[RequireComponent( typeof ( Graphic ) )]
	public class GraphicMaskable : GraphicMaskContext, IMaterialModifier
	{
		bool _hasUnsupportedMaterial;
		Graphic _graphic;

		Graphic Graphic
		{
			get
			{
				return _graphic ?? ( _graphic = GetComponent<Graphic>() );
			}
		}

		public Material GetModifiedMaterial( Material material )
		{
			if( IsMaskingEnabled() )
			{
				var materialInstance = Mask.GetModifiedMaterial( material );
				if( materialInstance == null )
				{
					// The flag limits the warning to once per run of unsupported results; the next
					// supported material clears it.
					if( !_hasUnsupportedMaterial )
					{
						_hasUnsupportedMaterial = true;
						Debug.LogWarningFormat( "Object {0} has unsupported material", name );
					}
				}
				else
				{
					_hasUnsupportedMaterial = false;
					material = materialInstance;
				}
			}

			return material;
		}

		protected override void OnEnable()
		{
			// Hooks the current mask before the base runs. The base only looks for a mask when
			// there is none, and any mask it then finds is hooked by OnMaskChanged, since
			// isActiveAndEnabled is true by then.
			if( Mask != null )
				Mask.Enabled += OnMaskEnabledStateChanged;

			base.OnEnable();
		}

		protected override void OnDisable()
		{
			if( Mask != null )
				Mask.Enabled -= OnMaskEnabledStateChanged;

			base.OnDisable();
		}

		protected override void OnMaskChanged( GraphicMask prevMask, GraphicMask newMask )
		{
			base.OnMaskChanged( prevMask, newMask );

			// The Enabled handler is moved to the new mask so toggling that mask re-dirties this
			// graphic's material; while this is disabled, OnEnable subscribes it instead.
			if( prevMask != null )
				prevMask.Enabled -= OnMaskEnabledStateChanged;
			if( newMask != null && isActiveAndEnabled )
				newMask.Enabled += OnMaskEnabledStateChanged;

			SetDirty();
		}

		void OnMaskEnabledStateChanged( bool enabled )
		{
			SetDirty();
		}

		void SetDirty()
		{
			Graphic.SetMaterialDirty();
		}

		bool IsMaskingEnabled()
		{
			// A disabled mask counts as no mask, so the Graphic keeps its original material.
			return Mask != null && Mask.enabled;
		}
	}
}
