/*
 * Generic tree in which each node holds a value, a link to its parent and a list of children. Add
 * moves a node under this one and detaches it from its previous parent, so the node sits in only
 * one child list. FindFirst searches depth-first in pre-order. Count and the indexer read
 * Children; the indexer returns null for an index at or past Count, while a negative index still
 * reaches List and throws.
 */
namespace com.fenvito.blackbox.Framework.Core.DataStructures
{
    using System;
    using System.Collections.Generic;

    public class TreeNode<T>
    {
        #region ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="TreeNode{T}"/> class.
        /// </summary>
        /// <param name="value">The value.</param>
        public TreeNode(T value) : this(null, value)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeNode{T}"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="value">The value.</param>
        public TreeNode(TreeNode<T> parent, T value)
        {
            // Only the back link is set here; the node is not put into parent.Children, so Add is
            // still needed for it to appear there.
            Parent = parent;
            Value = value;
            // Capacity 0, so a leaf holds no child storage until its first Add.
            Children = new List<TreeNode<T>>(0);
        }
        #endregion

        #region Accessors
        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public T Value { get; private set; }

        /// <summary>
        /// Gets the parent.
        /// </summary>
        /// <value>
        /// The parent.
        /// </value>
        public TreeNode<T> Parent { get; private set; }

        /// <summary>
        /// Gets the children.
        /// </summary>
        /// <value>
        /// The children.
        /// </value>
        public readonly List<TreeNode<T>> Children;

        /// <summary>
        /// Gets a value indicating whether this instance is root.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is root; otherwise, <c>false</c>.
        /// </value>
        public bool IsRoot => Parent == null;

        /// <summary>
        /// Gets a value indicating whether this instance is leaf.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is leaf; otherwise, <c>false</c>.
        /// </value>
        public bool IsLeaf => Children.Count == 0;

        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <value>
        /// The count.
        /// </value>
        public int Count => Children.Count;

        /// <summary>
        /// Gets the child at the specified index
        /// </summary>
        public TreeNode<T> this[int index] => (Children.Count <= index) ? null : Children[index];
        #endregion

        #region Public
        /// <summary>
        /// Adds the specified node to this node's children while setting the child'sparent reference
        /// to this node.
        /// </summary>
        /// <param name="item">The node.</param>
        public void Add(TreeNode<T> item)
        {
            // A node that already has a parent, including this one, is first removed from that
            // parent's list. Re-adding a child to the same node therefore moves it to the end
            // instead of listing it twice.
            if (item.Parent != null)
            {
                item.Parent.Children.Remove(item);
            }
            item.Parent = this;
            Children.Add(item);
        }

        /// <summary>
        /// Searches the current node and all descendant nodes for the first <see cref="TreeNode{T}"/> that returns
        /// a match based on the specified <see cref="Predicate{T}"/>. If a match is not found and this node has
        /// children, the algorithm is repeated for the current node's children (and so on). Finally, if no match is
        /// found, <see langword="null"/> is returned.
        /// </summary>
        /// <param name="searchPredicate">The search predicate.</param>
        /// <returns></returns>
        public TreeNode<T> FindFirst(Predicate<T> searchPredicate)
        {
            // Pre-order: this node is tested first, then each child's whole subtree in list order.
            // For example, root A with children B (which has child C) and D is searched in the
            // order A, B, C, D.
            if (searchPredicate(Value))
            {
                return this;
            }
            for (int i = 0; i < Children.Count; i++)
            {
                // The recursion goes as deep as the tree, and the first match found ends the
                // search at every level.
                var result = Children[i].FindFirst(searchPredicate);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }
        #endregion
    }
}
