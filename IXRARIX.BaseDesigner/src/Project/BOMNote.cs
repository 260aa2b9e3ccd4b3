/*
 * Holds a BOM note's Text, which starts empty, and a Print flag, which starts true.
 */
namespace IXRARIX.BaseDesigner.Project
{
    public class BOMNote
    {
        public BOMNote()
        {
            Print = true;
            Text = string.Empty;
        }

        public bool Print { get; set; }

        public string Text { get; set; }
    }
}
