/*
 * Describes one editable property of the face material edit form (frmFaceMatEdit): its name, value
 * type, default and whether it can be edited. The form asks each property for its input control
 * through GetInputControl. Each subclass overrides that call to choose its own control: the base
 * class uses a three-slider input for Color and display Vector3 and a textbox for everything else.
 * The float, int and double range subclasses choose a slider or a textbox from their slider flag,
 * and the file-browser and combo subclasses return their own inputs.
 */
using IXRARIX.OpenGLDesigner.DesignerClasses;
using System.Collections.Generic;

namespace IXRARIX.OpenGLDesigner
{
    public class FMProp
    {
        public readonly string name;
        public readonly System.Type type;
        /// <summary>
        /// Unlike the other fields, the default value is not readonly and can be changed after
        /// construction.
        /// </summary>
        public object defValue;
        public readonly bool allowEdit;
        public FMProp(string Name, System.Type Type, object DefValue, bool AllowEdit = true)
        {
            name = Name;
            type = Type;
            defValue = DefValue;
            allowEdit = AllowEdit;
        }
        public virtual IFMPropInput GetInputControl(frmFaceMatEdit Owner, object InitialValue)
        {
            // Both types have three components, so they get three sliders. Any other type,
            // including int and float in this base class, gets a textbox.
            if (type == typeof(System.Drawing.Color) || type == typeof(Display.Math.Vector3))
                return new FM3SliderInput(Owner, this, InitialValue);
            return new FMTextboxInput(Owner, this, InitialValue);
        }
    }
    public class FMFileBrowserProp : FMProp
    {
        public readonly string title;
        public readonly string filter;
        /// <summary>
        /// The value type is always string; the title and filter are passed to the file input.
        /// </summary>
        public FMFileBrowserProp(string Name, string DefValue, bool AllowEdit, string Title, string Filter) : base(Name, typeof(string), DefValue, AllowEdit)
        {
            title = Title;
            filter = Filter;
        }
        public override IFMPropInput GetInputControl(frmFaceMatEdit Owner, object InitialValue)
        {
            return new FMFileInput(Owner, this, InitialValue, title, filter);
        }
    }
    public class FMFloatMinMaxProp : FMProp
    {
        public readonly float min;
        public readonly float max;
        public readonly bool slider;
        /// <summary>
        /// The value type is fixed to float, and the slider flag defaults to true. The constructor
        /// does not check Min, Max or DefValue against each other.
        /// </summary>
        public FMFloatMinMaxProp(string Name, float DefValue, bool AllowEdit, float Min, float Max, bool Slider = true) : base(Name, typeof(float), DefValue, AllowEdit)
        {
            min = Min;
            max = Max;
            slider = Slider;
        }
        public override IFMPropInput GetInputControl(frmFaceMatEdit Owner, object InitialValue)
        {
            if (slider)
                return new FMSliderInput(Owner, this, InitialValue);
            return new FMTextboxInput(Owner, this, InitialValue);
        }
    }
    public class FMIntMinMaxProp : FMProp
    {
        public readonly int min;
        public readonly int max;
        public readonly bool slider;
        public FMIntMinMaxProp(string Name, int DefValue, bool AllowEdit, int Min, int Max, bool Slider = true) : base(Name, typeof(int), DefValue, AllowEdit)
        {
            min = Min;
            max = Max;
            slider = Slider;
        }
        public override IFMPropInput GetInputControl(frmFaceMatEdit Owner, object InitialValue)
        {
            if (slider)
                return new FMSliderInput(Owner, this, InitialValue);
            return new FMTextboxInput(Owner, this, InitialValue);
        }
    }
    public class FMDoubleMinMaxProp : FMProp
    {
        public readonly double min;
        public readonly double max;
        public readonly bool slider;
        public FMDoubleMinMaxProp(string Name, double DefValue, bool AllowEdit, double Min, double Max, bool Slider = true) : base(Name, typeof(double), DefValue, AllowEdit)
        {
            min = Min;
            max = Max;
            slider = Slider;
        }
        public override IFMPropInput GetInputControl(frmFaceMatEdit Owner, object InitialValue)
        {
            if (slider)
                return new FMSliderInput(Owner, this, InitialValue);
            return new FMTextboxInput(Owner, this, InitialValue);
        }
    }
    public class FMComboProp : FMProp
    {
        public readonly List<string> values;
        /// <summary>
        /// The option list is kept by reference, not copied.
        /// </summary>
        public FMComboProp(string Name, string DefValue, bool AllowEdit, List<string> Values) : base(Name, typeof(string), DefValue, AllowEdit)
        {
            values = Values;
        }
        public override IFMPropInput GetInputControl(frmFaceMatEdit Owner, object InitialValue)
        {
            return new FMComboInput(Owner, this, InitialValue);
        }
    }
}
