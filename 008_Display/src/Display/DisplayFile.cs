namespace Display
{
    /// <summary>
    /// Declared public with no members.
    /// </summary>
    public class DisplayFile
    {
    }
}
