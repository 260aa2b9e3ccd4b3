using System.Windows.Forms;
using System.Xml.Serialization;

using IXRARIX.BaseDesigner;
using IXRARIX.Project;

namespace IXRARIX.OpenGLDesigner.DesignerClasses
{
    using ViewModifier = IXRARIX.BaseDesigner.ViewModifier;
    /// <summary>
    /// Pairs a camera with the size of the scene it looks at and an optional preset view.
    /// </summary>
    public class CameraPosition
    {
        /// <summary>
        /// Tracks the camera position.
        /// </summary>
        /// <param name="cam">The camera object used to track the position.</param>
        /// <param name="extents">The size extents of the scene to look at.</param>
        public CameraPosition(Display.Camera cam, double extents, ViewModifier.Scenes view)
        {
            this.Camera = cam;
            this.Extents = extents;
            this.View = view;
        }
        /// <summary>
        /// Tracks the camera position.
        /// </summary>
        /// <param name="cam">The camera object used to track the position.</param>
        /// <param name="extents">The size extents of the scene to look at.</param>
        public CameraPosition(Display.Camera cam, double extents)
        {
            this.Camera = cam;
            this.Extents = extents;
            // With no view given, View falls back to ViewModifier.Scenes.Default, the same as passing
            // it to the other constructor.
            this.View = ViewModifier.Scenes.Default;
        }

        public Display.Camera Camera { get; set; }
        public double Extents { get; set; }
        public ViewModifier.Scenes View { get; set; }
    }
}
