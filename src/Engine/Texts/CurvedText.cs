/*
 * Bends a UI Text's mesh onto a circle. Each vertex's x is divided by the circumference to get a
 * fraction of a full turn. The vertex is then placed on a circle of radius Radius * ScaleFactor,
 * pushed outward by its own y, and shifted down by that radius so that x = 0 lands at the origin.
 * Update keeps Radius and ScaleFactor positive. The circumference is cached and recomputed only
 * when either of them changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.fenvito.blackbox.Engine.Texts
{
	[RequireComponent( typeof ( Text ), typeof ( RectTransform ) )]
	[ExecuteInEditMode]
	public class CurvedText : BaseMeshEffect
	{
		#region Fields

		RectTransform _rectTransform;

		public float Radius = 0.5f;
		public float WrapAngle = 360;
		public float ScaleFactor = 100;
		/// <summary>
		/// The -1 values never match a positive Radius or ScaleFactor, so the first read of
		/// Circumference always computes it.
		/// </summary>
		float _radius = -1;
		float _scaleFactor = -1;
		float _circumference = -1;

		#endregion
		#region Properties

		float Circumference
		{
			get
			{
				if( _radius != Radius || _scaleFactor != ScaleFactor )
				{
					_circumference = 2 * Mathf.PI * Radius * ScaleFactor;
					_radius = Radius;
					_scaleFactor = ScaleFactor;
				}
				return _circumference;
			}
		}

		RectTransform RectTransform
		{
			get
			{
				return _rectTransform == null ? _rectTransform = GetComponent<RectTransform>() : _rectTransform;
			}
		}

		#endregion
		#region BaseMeshEffect

		public override void ModifyMesh( VertexHelper vh )
		{
			int vertexCount = vh.currentVertCount;
			if( !IsActive() || vertexCount == 0 )
				return;
			for( int index = 0; index < vh.currentVertCount; index++ )
			{
				UIVertex vertex;
				vertex = new UIVertex();
				vh.PopulateUIVertex( ref vertex, index );
				// Example: with Radius 0.5 and ScaleFactor 100 the circumference is about 314.16,
				// so x = 78.54 gives 0.25 of a turn. That is a -90 degree rotation about z, which
				// turns up into right. The vertex then ends at (50 + y, -50).
				float angularOffset = vertex.position.x / Circumference;
				Vector3 completeOffset = Quaternion.Euler( 0, 0, -angularOffset * 360 ) * Vector3.up;
				vertex.position = completeOffset * Radius * ScaleFactor + completeOffset * vertex.position.y;
				// Moves the circle's top point down onto the origin, so the line x = 0 of unbent
				// text keeps its place.
				vertex.position = vertex.position + Vector3.down * Radius * ScaleFactor;
				vh.SetUIVertex( vertex, index );
			}
		}

		void Update()
		{
			ValidateParameters();
		}

		#endregion
		#region Methods

		void ValidateParameters()
		{
			if( Radius <= 0 )
				Radius = 0.001f;
			if( ScaleFactor <= 0 )
				ScaleFactor = 0.001f;
		}

		#endregion
	}
}
