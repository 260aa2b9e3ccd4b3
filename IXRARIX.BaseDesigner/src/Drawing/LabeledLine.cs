/*
 * LabeledLine pairs a line with its label, storing each as a drawing number and entity ID rather
 * than holding the entity itself.
 */
#region Using Directives
#endregion

namespace IXRARIX.BaseDesigner.Drawing;

public struct LabeledLine
{
    public DrawingEntity Line;

    public DrawingEntity Label;

    public LabeledLine(int drawing, Entity line, Entity label) 
    {
        Line = new(drawing, line.ID);
        Label = new(drawing, label.ID);
    }
    public LabeledLine(int drawing, int lineID, int labelID)
    {
        Line = new(drawing, lineID);
        Label = new(drawing, labelID);
    }
}
