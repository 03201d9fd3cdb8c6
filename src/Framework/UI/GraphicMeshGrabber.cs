/*
 * Splits a UI graphic's vertex stream into words, one range of glyph quads per word. After
 * WaitForEndOfFrame it replaces WordsContainer's children with one Image per word, sized to the
 * word's bounds. It also writes the mesh into Mesh and gives that mesh to the MeshCollider on this
 * object.
 */
using System;
using System.Collections.Generic;
using com.fenvito.blackbox.Framework.Extensions;
using com.fenvito.blackbox.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace com.fenvito.blackbox.Framework.UI
{
	[ExecuteInEditMode]
	public class GraphicMeshGrabber : MonoBehaviour, IMeshModifier
	{
		public struct WordVertexData
		{
			public int FirstVertIndex;
			public int LastVertIndex;
		}

		#region Fields

		public Mesh Mesh;
		public RectTransform WordsContainer;

		#endregion
		#region MonoBehaviour

		void Awake()
		{
			Mesh = new Mesh();
		}

		#endregion
		#region IMeshModifier

		public void ModifyMesh( Mesh mesh )
		{
			Mesh = mesh;
		}

		public void ModifyMesh( VertexHelper vh )
		{
			var verts = new List<UIVertex>();
			vh.GetUIVertexStream( verts );
			var words = new List<WordVertexData>();
			var wordLength = 0;
			// The stream is a triangle list, so each glyph quad takes six vertices and i moves one
			// quad per step. A quad whose first and third vertices share a y is treated as a word
			// break.
			for( var i = 0 ; i < verts.Count ; i += 6 )
			{
				var isWordEnd = verts[i].position.y == verts[i + 2].position.y;
				var isLast = i + 6 == verts.Count;
				if( isWordEnd || isLast )
				{
					// Runs of consecutive breaks produce no empty words; a last glyph that is no break
					// ends its word, even a word of that glyph alone.
					if( wordLength == 0 && isWordEnd )
						continue;

					words.Add( new WordVertexData()
					{
						LastVertIndex = isWordEnd ? i - 1 : i + 5,
						FirstVertIndex = i - wordLength * 6,
					} );
					wordLength = 0;
				}
				else
				{
					wordLength++;
				}
			}

			// The deferred lambda captures this call's verts and words lists, so it rebuilds from
			// the stream as it was at this call.
			this.WaitForEndOfFrame( () =>
			{
				for( var i = WordsContainer.childCount - 1 ; i >= 0 ; i-- )
				{
					WordsContainer.GetChild( i ).gameObject.SafeDestroy();
				}
				Debug.Log( "Words Count: " + words.Count );
				foreach( var word in words )
				{
					var min = new Vector2( verts[word.FirstVertIndex].position.x, verts[word.FirstVertIndex].position.y );
					// Both corners start from the word's first quad and last quad. The loop below
					// moves min.y to the highest top and max.y to the lowest bottom, so min acts
					// as the top-left corner and max as the bottom-right.
					var max = new Vector2( verts[word.LastVertIndex - 2].position.x, verts[word.LastVertIndex - 2].position.y );

					for( var i = word.FirstVertIndex ; i <= word.LastVertIndex ; i += 6 )
					{
						if( min.y < verts[i].position.y )
							min.y = verts[i].position.y;
						if( max.y > verts[i + 2].position.y )
							max.y = verts[i + 2].position.y;
					}

					var wordObj = new GameObject( "Word", typeof( RectTransform ) );
					// Example: min (10, 20) and max (50, -5) give height 25, width 40 and a center
					// at (30, 7.5).
					var height = ( min.y - max.y );
					var width = ( max.x - min.x );
					var x = min.x + width / 2;
					var y = min.y - height / 2;
					var wordTransform = wordObj.GetComponent<RectTransform>();
					wordTransform.SetParent( WordsContainer, false );
					wordTransform.anchoredPosition = new Vector2( x, y );
					wordTransform.sizeDelta = new Vector2( width, height );
					wordObj.AddComponent<Image>();
				}

			} );

			vh.FillMesh( Mesh );

			GetComponent<MeshCollider>().sharedMesh = Mesh;
		}

		#endregion
	}
}
