/*
 * A two-step move command: the user supplies a base point and then a destination. Execute shifts
 * every entity by the difference between them, and Undo shifts them back by the stored vector.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.Common;
using System;

namespace IXRARIX.BaseDesigner.Project
{
    public class Move : Command
    {
        /// <summary>
        /// Set by Execute and reused by Undo, so Undo relies on a prior Execute.
        /// </summary>
        Vector3 distance;
        public Move(Entity[] ents, BaseDesigner form)
        {
            this.ID = 1;
            this.Ents = ents;

            // Execute reads the locations at index 0 and 1, so the base point step must stay
            // first.
            StepsToComplete = new Operation[]
            {
                new Operation(OperationType.Basepoint, OperationInputType.Coordinate, "Select basepoint for move"),
                new Operation(OperationType.Basepoint, OperationInputType.Coordinate, "Select destination for move"),
            };

        }

        public override void Execute()
        {
            // For example, a base point of (2,3,0) and a destination of (5,7,0) give (3,4,0). Undo
            // subtracts this same vector from every moved entity.
            this.distance = StepsToComplete[1].location - StepsToComplete[0].location;
            foreach (Entity ent in this.Ents)
            {
                ent.Move(this.distance);
            }
        }

        public override void Undo()
        {
            foreach (Entity ent in this.Ents)
            {
                // A Point is restored by setting its Location directly; every other entity is
                // moved by the negated vector.
                if (ent is Point)
                {
                    (ent as Point).Location = (ent as Point).Location - this.distance;
                }
                else
                {
                    ent.Move(-this.distance);
                }
            }
        }

        public override void OperationInput(object source, Operation op)
        {
            // Each input advances lastOperation until it reaches StepsToComplete.Length (2), and
            // the next call runs Execute. For example, calls one and two raise the counter to 1
            // and 2, and call three executes. Execute reads the locations from StepsToComplete,
            // not from op.
            if (lastOperation < StepsToComplete.Length)
            {
                lastOperation++;
                //move to next step or complete
            }
            else
            {
                Execute();
            }

        }

        public override void Cancel()
        {
            throw new NotImplementedException();
        }

        public void preview(Entity[] ents, EventArgs mouseMove)
        {
        }
    }
}
