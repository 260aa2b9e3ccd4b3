/*
 * A circle shape whose radius accepts only positive values, and whose equality adds a radius check
 * within 0.01 to the base Shape comparison.
 */
using System;
using System.ComponentModel;


namespace IXRARIX.BaseDesigner.Drawing
{
    [DisplayName("Circle")]
    public class Circle : Shape
    {
        private double _Radius;
        public Circle(int id) : base(id)
        {
        }

        public double Radius
        {
            get
            {
                return _Radius;
            }
            set
            {
                // Zero or negative values are ignored, and the previous radius is kept.
                if (value > 0)
                {
                    _Radius = value;
                }
            }
        }

        public override bool Equals(Entity obj)
        {
            Circle that = obj as Circle;
            if (that == null)
            {
                return false;
            }
            else
            {
                return (base.Equals(that) &&
                    (Math.Abs(that.Radius -Radius) < .01f));
            }
        }
    }
}
