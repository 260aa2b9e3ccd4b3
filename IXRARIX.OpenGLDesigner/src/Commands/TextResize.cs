using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.OpenGLDesigner.DesignerClasses;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.Commands
{
    /// <summary>
    /// Command that reuses TextEdit's selection flow with an empty EditText, so picking text
    /// changes nothing here.
    /// </summary>
    [DisplayName("Text Resize")]
    public class TextResize : TextEdit
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TextResize"/> class.
        /// </summary>
        public TextResize(OpenGLDesigner designer)
            : base(designer)
        {
            _id = 5;
            _name = "TextResize";
            _shortcutKey = "te";
            // Right click does not repeat this command.
            CanBeRepeatedWithRightClick = false;
            StatusBarName = "TEXT Resize";
            ChainSelection = true;
        }

        /// <summary>
        /// Edits the text.
        /// </summary>
        /// <param name="txt">The txt.</param>
        protected override void EditText(Text txt, System.Drawing.Point location)
        {
        }
    }
}
