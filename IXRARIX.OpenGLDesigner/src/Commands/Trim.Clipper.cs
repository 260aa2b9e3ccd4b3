using System.Collections.Generic;
using System.Linq;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;

namespace IXRARIX.OpenGLDesigner.Commands
{
    partial class Trim
    {
        /// <summary>
        /// Cuts ent against the closed boundaries: with inside false the pieces outside them are
        /// kept, with inside true the pieces inside. Each kept piece becomes a new line in the
        /// entity manager, on the entity's layer with its colour and style, and joins EditedEnts.
        /// </summary>
        void DoTrimClipper(Entity ent, bool inside)
        {
            Entity[] pieces = EntityTrimmer.DoTrimBlockEnts(BoundaryLines.ToArray(), new List<Entity> { ent }, inside, false);
            if (pieces == null)
            {
                return;
            }

            foreach (Polyline piece in pieces.OfType<Polyline>())
            {
                Polyline line = designer.EntManager.CreateLine(piece.Vertices, piece.Color, piece.Style, piece.Layer);
                line.Closed = piece.Closed;
                EditedEnts.Add(line);
            }
        }
    }
}
