/*
 * Gives Text width and height properties, each returning the fixed value 10.0 for any text.
 */
using Display.AttributeSystem;
using Display.zRoot;

namespace Display.Entities
{
    public partial class Text : Entity
    {
        public double TextWidth
        {
            get { return 10.0; }
        }
        public double TextHeight
        {
            get { return 10.0; }
        }
    }
}
