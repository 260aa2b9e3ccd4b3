/*
 * Defines the M60ANDLATER symbol for this file only and gives the partial LayoutDesigner class a
 * shared version number.
 */
#define M60ANDLATER
using DevComponents.DotNetBar;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.OpenGLDesigner;
using ProtoBuf.Meta;
using System.Drawing.Design;
using System.Linq.Expressions;
using System.Reflection.Emit;

namespace IXRARIX.BaseDesigner
{
    public partial class LayoutDesigner : IXRARIX.OpenGLDesigner.OpenGLDesigner
    {
        /// <summary>
        /// Static and not readonly, so any code can reassign it and all instances see the change.
        /// </summary>
        public static int CurrentVersion = 1;
    }
}
