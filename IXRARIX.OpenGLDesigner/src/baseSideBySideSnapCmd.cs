/*
 * Adds a side-by-side snap to basepoint commands. Once TurnOnSideBySide starts a one-second timer,
 * each tick looks for products near lastLocation. It turns their bounds into snap-only points
 * where the symbol being placed would sit flush against a product's left, right, top or bottom.
 * TurnOnSideBySide must run before the first tick, because NearybyProducts writes to the step's
 * reference points. Execute and Cancel both call EndTimer, which detaches the tick handler and
 * clears the designer's adjacent-product flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.OpenGLDesigner.Commands;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.EntityManager;
using Entity = IXRARIX.BaseDesigner.Drawing.Entity;
using Polyline = IXRARIX.BaseDesigner.Drawing.Polyline;
using Rectangle = IXRARIX.BaseDesigner.Drawing.Rectangle;

namespace IXRARIX.OpenGLDesigner
{
    public class baseSideBySideSnapCmd : baseOpenGLCommand
    {
		protected System.Windows.Forms.Timer ProductSnapTimer;

        /// <summary>
        /// Each scan replaces this with a new list rather than editing it, so code that still holds
        /// the old list keeps a consistent snapshot.
        /// </summary>
        public List<Vector3> SnapOnlyPoints = new List<Vector3>();
        /// <summary>
        /// Size of the symbol being placed; half of each value is added to the product's
        /// half-extent to space the snap points.
        /// </summary>
        protected double symbolWidth, symbolHeight;

        protected List<Vector3> OtherReferencePoints;

        /// <summary>
        /// Bounds cached by product ID and refreshed whenever a product has a block reference; an
        /// entry stays in place when a later scan finds no block reference for that product.
        /// </summary>
        private Dictionary<int, Rectangle> boundsLookup = new Dictionary<int, Rectangle>();
        private Vector3 yDirection = new Vector3(0.0, 1.0, 0.0);
        private Vector3 xDirection = new Vector3(1.0, 0.0, 0.0);

        protected Vector3 lastLocation;

        public baseSideBySideSnapCmd(OpenGLDesigner designer) : base(designer) { }

        protected IXRARIX.OpenGLDesigner.Commands.BasepointStep SideBySideStep { get; set; }

        /// <summary>
        /// Stores the step and the extra reference points it should keep, then starts the polling
        /// timer.
        /// </summary>
        protected virtual void TurnOnSideBySide(IXRARIX.OpenGLDesigner.Commands.BasepointStep step, List<Vector3> otherPts)
        {
            this.SideBySideStep = step;
            this.OtherReferencePoints = otherPts;

			this.ProductSnapTimer = new System.Windows.Forms.Timer() { Interval = 1000 };
			this.ProductSnapTimer.Tick += this.ProductSnapTimer_Tick;
			this.ProductSnapTimer.Start();
        }

        internal void NearybyProducts(Vector3 point)
        {
            // Z is set to zero so the search and the distance test work in plan.
            point = new Vector3(point.X, point.Y, 0);
            if (this.boundsLookup == null)
            {
                this.boundsLookup = new Dictionary<int, Rectangle>();
            }
            if (this.OGdesigner.RenderWindow != null && !this.OGdesigner.IsDisposed)
            {
                double radius = Math.Min(Math.Max(5.0, 0.5 * (double)this.OGdesigner.lastExtents), 5.0);
				ProductInsert[] pi = this.designer.EntManager.FindProductsInRadius(point, radius, true);

                // When any product is nearby, the step's reference points are reset to just the
                // extra points. When none is found they are left as they were, but the snap points
                // are still emptied below.
                if (pi.Count() > 0)
                {
                    this.SideBySideStep.ReferencePoints.Clear();
                    if (this.OtherReferencePoints != null)
                    {
                        this.SideBySideStep.ReferencePoints.AddRange(this.OtherReferencePoints);
                    }
                }

                List<Vector3> newSnapOnlyPoints = new List<Vector3>();

                foreach (ProductInsert p in pi)
                {
                    if (point != p.Basepoint)
                    {
                        // Products whose basepoint lies 10 or more units from the point in plan
                        // are skipped, even though the radius search returned them.
                        if (!(Vector3.Distance(new Vector3(p.Basepoint.X, p.Basepoint.Y, point.Z), point) < 10.0))
                        {
                            continue;
                        }
                    }

                    if (p.BlockReference != null)
                    {
                        this.boundsLookup[p.ProductID] = p.BlockReference.GetBounds(false);
                    }
                    if (this.boundsLookup.ContainsKey(p.ProductID) && this.boundsLookup[p.ProductID] != null)
                    {
                        // Example: a product at (10,0,0) with bounds width 4 and a symbol of width
                        // 2 gives x points at 10 + 2 + 1 = 13 and 10 - 2 - 1 = 7. The y points use
                        // the bounds length and symbolHeight in the same way.
                        newSnapOnlyPoints.Add(p.Basepoint + (this.boundsLookup[p.ProductID].Width / 2 * this.xDirection) + (this.symbolWidth / 2 * this.xDirection));
                        newSnapOnlyPoints.Add(p.Basepoint - (this.boundsLookup[p.ProductID].Width / 2 * this.xDirection) - (this.symbolWidth / 2 * this.xDirection));
                        newSnapOnlyPoints.Add(p.Basepoint + (this.boundsLookup[p.ProductID].Length / 2 * this.yDirection) + (this.symbolHeight / 2 * this.yDirection));
                        newSnapOnlyPoints.Add(p.Basepoint - (this.boundsLookup[p.ProductID].Length / 2 * this.yDirection) - (this.symbolHeight / 2 * this.yDirection));
                    }
                }

                this.SnapOnlyPoints = newSnapOnlyPoints;
            }
        }

		/// <summary>
		/// Does nothing while snapping is off, so the snap points keep their last values until
		/// snapping is on again.
		/// </summary>
		internal void ProductSnapTimer_Tick(object sender, EventArgs e)
		{
			if (!this.OGdesigner.IsUsingSnap)
				return;

			NearybyProducts(lastLocation);
        }

        public override void Cancel()
        {
			EndTimer();

            base.Cancel();
        }

		/// <summary>
		/// Execute and Cancel both call this, so finishing the command and cancelling it both end
		/// the scans. A second call finds the timer already null and only clears the flag.
		/// </summary>
		protected void EndTimer()
		{
			this.OGdesigner.PointPickAdjacentProduct = false;
			if (this.ProductSnapTimer != null)
			{
				this.ProductSnapTimer.Tick -= this.ProductSnapTimer_Tick;
				this.ProductSnapTimer = null;
			}
		}

        public override bool Execute()
        {
			EndTimer();

            return base.Execute();
        }
    }
}
