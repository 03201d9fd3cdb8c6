/*
 * Turns the serialized MapTreeNode hierarchy into a runtime tree of MapTreeRuntimeNode objects,
 * and keeps a dictionary from each MapElement to its runtime node. The tree is built lazily on the
 * first call to RuntimeRoot or GetNodeByElement. Each serialized node yields an optional path
 * node, then an optional content node beneath it, and its children hang below whichever of the two
 * came last. Content that is a MapBox also adds sibling nodes for the other challenges of its
 * level.
 */
using System.Collections.Generic;
using com.fenvito.blackbox.Framework.Core.DataStructures;
using com.fenvito.blackbox.Gameplay.Levels;
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.Maps
{
	public class MapTree : MonoBehaviour
	{
		#region Properties

		public MapTreeRuntimeNode RuntimeRoot
		{
			get
			{
				if (_runtimeRoot == null)
				{
					BuildRuntimeTree();
				}

				return _runtimeRoot;
			}
		}

		#endregion

		/// <summary>
		/// Returns null when the element was never placed in the tree. The lazy build check mirrors
		/// RuntimeRoot, so either entry point can be called first.
		/// </summary>
		public MapTreeRuntimeNode GetNodeByElement(MapElement element)
		{
			if (_runtimeRoot == null)
			{
				BuildRuntimeTree();
			}

			_elementNodeMap.TryGetValue(element, out MapTreeRuntimeNode node);

			return node;
		}

		private Dictionary<MapElement, MapTreeRuntimeNode> _elementNodeMap;

		public MapTreeNode Root;

		private MapTreeRuntimeNode _runtimeRoot;

		private void BuildRuntimeTree()
		{
			_elementNodeMap = new Dictionary<MapElement, MapTreeRuntimeNode>();
			// Assigned before the recursive call so that RuntimeRoot on the next line returns this
			// node instead of starting another build. The root holds null and stands for Root
			// itself, whose own Content and Path are not added.
			_runtimeRoot = new MapTreeRuntimeNode(null);
			BuildRuntimeTree(RuntimeRoot, Root.Children);
		}

		private void BuildRuntimeTree(MapTreeRuntimeNode root, List<MapTreeNode> children)
		{
			foreach (var c in children)
			{
				var current = root;

				if (c.Path != null)
				{
					var pathNode = new MapTreeRuntimeNode(c.Path);
					root.Add(pathNode);
					current = pathNode;
					// A later node with the same element overwrites the map entry, so lookups
					// return the last node built for it.
					_elementNodeMap[c.Path] = pathNode;
				}

				if (c.Content != null)
				{
					var contentNode = new MapTreeRuntimeNode(c.Content);
					current.Add(contentNode);
					current = contentNode;
					_elementNodeMap[c.Content] = contentNode;

					if (c.Content is MapBox)
					{
						ProcessChallengeNode(contentNode);
					}
				}

				// Children attach to the content node if there is one, else to the path node, else
				// directly to the parent passed in.
				BuildRuntimeTree(current, c.Children);
			}
		}
		
		private void ProcessChallengeNode(MapTreeRuntimeNode mainNode)
		{
			var mainBox = mainNode.Value as MapBox;
			var level = LevelsStorage.Instance.GetLevelByChallengeId(mainBox.AssignedChallengeId);

			// create other challenge nodes to hide part of challenge path
			foreach (var challenge in level.Challenges)
			{
				// skip assigned challenge
				if (challenge.Id == mainBox.AssignedChallengeId)
					continue;

				var hiddenBox = GameApplication.Instance.Map.GetBox(challenge.Id);
				var challengeNode = new MapTreeRuntimeNode(hiddenBox);
				// The other challenges of the level go under the assigned box's parent, beside it,
				// and get no children of their own.
				mainNode.Parent.Add(challengeNode);
				_elementNodeMap[hiddenBox] = challengeNode;
			}
		}

	}

	[System.Serializable]
	public class MapTreeNode
	{
		public MapElement Content;
		public List<Vector2> PathPoints;
		public List<MapTreeNode> Children;

		[HideInInspector]
		public MapPath Path;
	}

	public class MapTreeRuntimeNode : TreeNode<MapElement>
	{
		public MapTreeRuntimeNode(MapElement value) : base(value)
		{
		}
	}
}
