#define M60ANDLATER
using DevComponents.DotNetBar;
using IXRARIX.Base;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.FixtureContainers;
using IXRARIX.BaseDesigner.Helpers;
using IXRARIX.BaseDesigner.Model;
using IXRARIX.BaseDesigner.Utilities;
using IXRARIX.OpenGLDesigner;
using IXRARIX.OpenGLDesigner.UserControls;
using IXRARIX.OpenGLDesigner.UserControls.BaseControls;
using IXRARIX.OpenGLDesigner.UserControls.Properties;
using IXRARIX.Renderer;
using IXRARIX.Renderer.RadiosityModels;
using IXRARIX.Renderer.ViewModels;
using IXRARIXGenericClasses;
using protobuf;
using protobuf.PreloadedProject;
using protobuf.PreloadedProject.PreModel;
using ProtoBuf.Meta;
using System.Drawing.Design;
using System.Linq.Expressions;
using System.Reflection.Emit;

namespace IXRARIX.BaseDesigner
{
    public partial class LayoutDesigner : IXRARIX.OpenGLDesigner.OpenGLDesigner
    {
        /// <summary>
        /// Static and not const, so one value is shared by every LayoutDesigner, an assignment
        /// changes it for all, and other assemblies read it at run time.
        /// </summary>
        public static int CurrentVersion = 1;
    }
}
