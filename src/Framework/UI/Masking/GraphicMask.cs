/*
 * Root of a mask. Each Update it measures the provider RectTransform (the serialized one, or its
 * own) as a texture plus UV scale, offset and rotation. It writes these into every material
 * instance it has handed out. GetModifiedMaterial maps each source material to a cached instance
 * that uses a maskable variant of its shader. On enable it makes itself the Mask, which through
 * the base setter pushes it to all descendants, and then raises Enabled.
 */
using System;
using System.Collections.Generic;
using com.fenvito.blackbox.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace com.fenvito.blackbox.Framework.UI.Masking
{
	[ExecuteInEditMode]
	public class GraphicMask : GraphicMaskContext
	{
		#region Nested Types

		struct MaskProperties
		{
			public Texture Texture;
			public Vector3 Scale;
			public Vector3 Offset;
			public float Rotation;
		}

		#endregion
		#region Events

		public event Action<bool> Enabled;

		#endregion
		#region Fields

		/// <summary>
		/// Shared by all masks and built on first use. It is keyed by shader name, and only these
		/// source shaders can be masked.
		/// </summary>
		static Dictionary<string,Shader> _replacementMap;

		[SerializeField]
		RectTransform _maskProvider;

		MaskProperties _currentMaskProperties;
		/// <summary>
		/// Keys are the graphics' original materials and values are the instances returned for
		/// them. Every Update rewrites the mask properties of every value.
		/// </summary>
		readonly Dictionary<Material, Material> _materialsMap = new Dictionary<Material, Material>();

		#endregion
		#region Properties

		static Dictionary<string,Shader> ReplacementMap
		{
			get
			{
				if( _replacementMap != null )
					return _replacementMap;

				var map = new Dictionary<string,Shader>
				{
					{ "UI/Default", Shader.Find( "UI/Default(Maskable)" ) },
					{ "UI/DefaultETC1", Shader.Find( "UI/Default(Maskable)" ) },
					{ "UI/FastDefault", Shader.Find( "UI/FastDefault(Maskable)" ) },
				};
				_replacementMap = map;
				return map;
			}
		}

		RectTransform MaskProvider
		{
			get
			{
				// Unity's bool test treats a destroyed provider as missing, so the mask falls back
				// to its own RectTransform.
				if( _maskProvider )
				{
					return _maskProvider;
				}
				else
				{
					return _maskProvider = GetComponent<RectTransform>();
				}
			}
		}

		#endregion
		#region Methods

		public Material GetModifiedMaterial( Material material )
		{
			Material materialInstance;
			if( _materialsMap.TryGetValue( material, out materialInstance ) )
			{
				return materialInstance;
			}

			var shader = GetShaderForMaterial( material );
			if( shader == null )
			{
				// Returned without caching, so a material with an unmapped shader is looked up
				// again on every call.
				return null;
			}

			materialInstance = new Material( shader );
			// Gives the new instance the latest properties at once, so it is correct before the
			// next Update.
			ApplyMaskProperties( materialInstance, _currentMaskProperties );

			return _materialsMap[material] = materialInstance;
		}

		#endregion
		#region GraphicMaskContext

		/// <summary>
		/// Left empty so a reparented mask keeps itself as Mask. The base version would take a
		/// parent context's mask or null, and null makes OnMaskChanged destroy the component.
		/// </summary>
		protected override void OnTransformParentChanged()
		{
			
		}

		/// <summary>
		/// Does not call the base, which would look up an ancestor's mask instead. Assigning this
		/// runs OnMaskChanged, which reprocesses the children.
		/// </summary>
		protected override void OnEnable()
		{
			if( Mask != this )
				Mask = this;

			Enabled.SafeInvoke( true );
		}

		/// <summary>
		/// Mask is kept while disabled. Maskables then see Mask.enabled as false and pass their
		/// original materials through once this event makes them dirty.
		/// </summary>
		protected override void OnDisable()
		{
			Enabled.SafeInvoke( false );
		}

		#endregion
		#region MonoBehaviour

		void Update()
		{
			_currentMaskProperties = CalculateMaskProperties( MaskProvider );
			ApplyMaskProperties( _currentMaskProperties );
		}

		#endregion
		#region Methods

		void ApplyMaskProperties( MaskProperties maskProperties )
		{
			foreach( var materialInstance in _materialsMap.Values )
			{
				ApplyMaskProperties( materialInstance, maskProperties );
			}
		}

		void ApplyMaskProperties( Material material, MaskProperties maskProperties )
		{
			material.SetTexture( "_MaskTex", maskProperties.Texture );
			material.SetTextureScale( "_MaskTex", maskProperties.Scale );
			material.SetTextureOffset( "_MaskTex", maskProperties.Offset );
			material.SetFloat( "_MaskRotation", maskProperties.Rotation );
		}

		MaskProperties CalculateMaskProperties( RectTransform maskTransform )
		{
			var maskTexture = GetMaskTexture( maskTransform );

			// Combines the inverse of lossy scale here with the division by rect size below, so
			// that one rect width spans one unit of UV.
			var maskScale = new Vector2( 1.0f / maskTransform.lossyScale.x, 1.0f / maskTransform.lossyScale.y );

			var maskOffset = new Vector2( -maskTransform.position.x, -maskTransform.position.y );
			var maskRotation = maskTransform.eulerAngles.z * Mathf.Deg2Rad;
			// The pivot's offset from the rect's center, in world units along the rect's own axes,
			// is added so the offset is measured from the center. For example, pivot x = 0 on a
			// 200-wide rect at scale 1 adds -100 along right.
			maskOffset += (Vector2)( maskTransform.right * ( maskTransform.pivot.x - 0.5f ) * maskTransform.rect.width * maskTransform.lossyScale.x +
									maskTransform.up * ( maskTransform.pivot.y - 0.5f ) * maskTransform.rect.height * maskTransform.lossyScale.y );
			maskScale.x /= maskTransform.rect.width;
			maskScale.y /= maskTransform.rect.height;

			var scale		= Vector2.one;
			var orig		= maskOffset;

			var sin			= Mathf.Sin(-maskRotation);
			var cos			= Mathf.Cos(-maskRotation);

			// Example: no rotation, a centered pivot, position (100, 50), a 200x100 rect and scale
			// 1. The scale is (1/200, 1/100), and the offset is (-100/200 + 0.5, -50/100 + 0.5) =
			// (0, 0).
			maskOffset.x	= (cos * orig.x - sin*orig.y ) * maskScale.x + 0.5f * scale.x;
			maskOffset.y	= (sin * orig.x + cos*orig.y ) * maskScale.y + 0.5f * scale.y;
			
			return new MaskProperties()
			{
				Texture = maskTexture,
				Scale = maskScale,
				Offset = maskOffset,
				Rotation = maskRotation,
			};
		}

		Texture GetMaskTexture( RectTransform maskTransform )
		{
			// An Image is preferred over a RawImage on the same object. The result is null when
			// neither is present.
			var image = maskTransform.GetComponent<Image>();
			if( image != null )
			{
				return image.mainTexture;
			}

			var rawImage = maskTransform.GetComponent<RawImage>();
			if( rawImage != null )
			{
				return rawImage.mainTexture;
			}

			return null;
		}

		Shader GetShaderForMaterial( Material material )
		{
			Shader maskedShader;
			// Looks up only the exact shader name. Any other shader gives null, which
			// GetModifiedMaterial reports as unsupported.
			ReplacementMap.TryGetValue( material.shader.name, out maskedShader );
			
			return maskedShader;
		}

		#endregion
	}
}
