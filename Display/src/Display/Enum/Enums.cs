namespace Display.Enum
{
    /// <summary>Face display modes; each value equals the renderer's FaceDisplayMode of the same number.</summary>
    public enum DisplayMode
    {
        Invalid = 0
    }

    /// <summary>Edge display modes; each value equals the renderer's EdgeDisplayMode of the same number.</summary>
    public enum EdgeDisplayMode
    {
    }

    /// <summary>Grid types; OFF hides the grid, every other value equals the renderer's GridStyle.</summary>
    public enum GridMode
    {
        OFF = 0,
        Dots = 1
    }
}
