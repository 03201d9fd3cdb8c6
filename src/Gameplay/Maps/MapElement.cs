/*
 * Base for map nodes arranged in a tree, with the node looked up from the map at Awake. Status is
 * inherited from the parent chain and defaults to Unlocked at the root or when there is no node.
 * UpdateStatus stores the status and reports whether it changed, and CheckStatusChange turns a
 * change into OnStatusChanged. Initialize walks the tree depth-first, setting status and view
 * instantly for each node.
 */
using com.fenvito.blackbox.Core;
using com.fenvito.blackbox.Framework.Core.DataStructures;
using com.fenvito.blackbox.Utils;
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.Maps
{
	public abstract class MapElement : MonoBehaviour
	{
		public MapElementStatus Status { get; protected set; }
		public MapTreeRuntimeNode Node { get; protected set; }

		public float LastInteractionTime { get; protected set; }

		/// <summary>
		/// Stays false until the map reports it is visible; subclasses read it to skip work while
		/// hidden.
		/// </summary>
		protected bool IsVisible;

		protected virtual void Awake()
		{
			Node = GameApplication.Instance.Map.Tree.GetNodeByElement(this);
		}

		public virtual void Initialize()
		{
			UpdateStatus();
			UpdateView(MapElementViewUpdateMode.Instant);
			// Node is dereferenced without a check, so the tree must have found this element
			// before Initialize runs.
			foreach (var child in Node.Children)
			{
				child.Value.Initialize();
			}
		}

		public virtual void OnMapBecomeVisible()
		{
			IsVisible = true;
			CheckStatusChange();
		}

		public virtual void OnMapBecomeInvisible()
		{
			IsVisible = false;
		}

		protected virtual void CheckStatusChange()
		{
			var isStatusChanged = UpdateStatus();
			if (isStatusChanged)
			{
				OnStatusChanged();
			}
		}

		public virtual bool UpdateStatus()
		{
			var oldStatus = Status;
			Status = GetCurrentStatus();

			return oldStatus != Status;
		}

		public virtual MapElementStatus GetCurrentStatus()
		{
			if (Node != null && Node.Parent != null && Node.Parent.Value != null)
				return Node.Parent.Value.GetCurrentStatus();

			return MapElementStatus.Unlocked;
		}

		public virtual void UpdateView(MapElementViewUpdateMode mode)
		{
		}

		protected void UpdateChildViews(MapElementViewUpdateMode mode)
		{
			if (Node != null)
			{
				foreach (var child in Node.Children)
				{
					// Status is refreshed before the view so the view reads the new value.
					child.Value.UpdateStatus();
					child.Value.UpdateView(mode);
				}
			}
		}

		protected virtual void OnStatusChanged() { }
	}
}
