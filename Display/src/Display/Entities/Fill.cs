/*
 * Fill adds nothing to FaceFill; its constructor passes id, vertices and attributes straight
 * through.
 */
using Display.AttributeSystem;
using Display.Math;
using System.Collections.Generic;

namespace Display.Entities
{
    public class Fill : FaceFill
    {
        public Fill(int appId, List<Vector3> vertices, FillAt attributes) :  base(appId, vertices, attributes)
        {
        }
    }
}
