/*
 * Holds one A* grid cell: its grid position, walkability, parent link and the costs g, h and f. h
 * is the Manhattan distance to the target times 10. f changes only when CalculateF is called, so
 * callers must call it after changing G or H.
 */
using System;
using Microsoft.Xna.Framework;

namespace Cowbots
{

    /// <summary>
	/// A* Pathfinding Node including its position, cost value (f), movement cost (g), heuristic (h), walkable value, the parent node
	/// </summary>
    class Node
    {
        #region Fields
        int g, h, f;
        bool walkable;
        Node parent;
        Point position;
        #endregion

        #region Properties
        public int G
        {
            get { return g; }
            set { g = value; }
        }

        public int F
        {
            get { return f; }
        }

        public int H
        {
            get { return h; }
        }

        public bool Walkable
        {
            get { return walkable; }
            set { walkable = value; }
        }

        public Node Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        public Point Position
        {
            get { return position; }
        }
        #endregion

        #region Constructors
        public Node(Point position, Point target, Point startPoint, bool walkable)
        {
            this.position = position;
            // Example: position (2,3) with target (5,1) gives h = (3 + 2) * 10 = 50.
            h = (Math.Abs(target.X - position.X) + Math.Abs(target.Y - position.Y)) * 10;
            parent = null;
            this.walkable = walkable;
        }

        /// <summary>
        /// Leaves every field at its default: position (0,0), not walkable, no parent and all costs
        /// zero.
        /// </summary>
        public Node()
        {

        }
        #endregion

        #region Methods
        /// <summary>
        /// Same effect as setting Parent; the ref only passes in the caller's variable, which stays
        /// unchanged.
        /// </summary>
        public void SetParent(ref Node parent)
        {
            this.parent = parent;
        }

        public void CalculateH(Point target)
        {
            h = (Math.Abs(target.X - position.X) + Math.Abs(target.Y - position.Y)) * 10;
        }

        public void CalculateF()
        {
            f = g + h;
        }
        #endregion
    }
}
