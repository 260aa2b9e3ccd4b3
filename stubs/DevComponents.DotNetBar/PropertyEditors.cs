// Stand-in for the DotNetBar UI library: the attributes that choose a property grid editor for a
// property; the plain property grid ignores them.
using System;

namespace DevComponents.DotNetBar
{
    /// <summary>Edit the integer property within bounds.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyIntegerEditorAttribute : Attribute
    {
        public PropertyIntegerEditorAttribute(int minValue, int maxValue) { MinValue = minValue; MaxValue = maxValue; }
        public int MinValue { get; }
        public int MaxValue { get; }
    }

    /// <summary>Edit the floating-point property within bounds.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyDoubleEditorAttribute : Attribute
    {
        public PropertyDoubleEditorAttribute(double minValue, double maxValue) { MinValue = minValue; MaxValue = maxValue; }
        public double MinValue { get; }
        public double MaxValue { get; }
    }

    /// <summary>Edit the integer property with a slider.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertySliderEditorAttribute : Attribute
    {
        public PropertySliderEditorAttribute(int minValue, int maxValue, bool labelVisible, int sliderWidth)
        { MinValue = minValue; MaxValue = maxValue; LabelVisible = labelVisible; SliderWidth = sliderWidth; }
        public int MinValue { get; }
        public int MaxValue { get; }
        public bool LabelVisible { get; }
        public int SliderWidth { get; }
    }

    /// <summary>Edits a text property by picking among comma-separated choices (several when multiSelect).</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyMultiChoiceEditorAttribute : Attribute
    {
        public PropertyMultiChoiceEditorAttribute(string choices, bool multiSelect = false) { Choices = choices; MultiSelect = multiSelect; }
        public string Choices { get; }
        public bool MultiSelect { get; }
    }
}
