namespace IXRARIX.OpenGLDesigner.Commands
{
    // Command ids the drawing commands give themselves (_id); ids above the plain numbers the other
    // commands use, so GetCMDByID finds each of these.
    public enum CommandID
    {
        Circle = 401,
        DebugSaveEntsToBin = 402,
        DepthBufferSave = 403,
        ExportCAD = 404,
        ExportDispData = 405
    }

    public enum CommandsOpenGL
    {
        MatchProperties = 411,
        DispDebugFontMapSave = 412,
        GenerateSOOByName = 413,
        GenerateSOOByRoom = 414
    }

    public enum StepCommandsList
    {
        Curve2Pnt = 421,
        Array = 422
    }

    public enum EditorCommands
    {
        EDITORCOMMAND_PHASE = 431,
        EDITORCOMMAND_WIRE_PHASE = 432,
        EDITORCOMMAND_DAYLIGHT_SENSORPATTERN = 433
    }
}

namespace IXRARIX.BaseDesigner.Commands
{
    public enum DesignerCommands
    {
        RectangleTool = 441,
        PlaceImage = 442
    }
}

namespace IXRARIX.OpenGLDesigner.Commands
{
    // Names the commands give their steps.
    public enum StepTypes
    {
        Select,
        GetBasepoint
    }
}
