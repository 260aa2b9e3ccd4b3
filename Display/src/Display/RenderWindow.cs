/*
 * Exposes rendering controls for a native display instance: every method and property with a body
 * passes the inherited m_Instance pointer to a matching Module1 function, converting managed enums
 * to native ones by numeric value where needed. Each of these forwarding calls is followed by
 * GC.KeepAlive(this), so the wrapper stays reachable until the native call has returned.
 * SetGridType is the one member that combines native calls, switching grid display on or off
 * before it sets a style.
 */
namespace Display
{
    using System.Runtime.ExceptionServices;
    using System.Security.Permissions;
    using System;
    using System.Runtime.InteropServices;

    public partial class RenderWindow : Display.zRoot.RenderServiceHandle
    {
        public Debug_Tools Debug_Tools;

        public HighLight HighLight;

        public Lighting Lighting;

        public Material Material;

        public Picking Picking;

        public PickPoint PickPoint;

        public Preview Preview;

        public Scene Scene;

        public Selected Selected;

        public View View;
        public unsafe void Draw()
        {
            Module1.Draw(this.m_Instance);
            // Keeps this wrapper reachable until Module1.Draw returns; without it the object could
            // be collected right after m_Instance is read, letting any cleanup of the native
            // instance run while the native draw is still using it.
            GC.KeepAlive(this);
        }
        public unsafe int DrawSpeedTest(int numberOfDraw)
        {
            // The native function receives numberOfDraw unchanged, and its int result is returned
            // as is, with no range check on either side of the call.
            int result = Module1.DrawSpeedTest(this.m_Instance, numberOfDraw);
            GC.KeepAlive(this);
            return result;
        }
        public unsafe void Resize(int width, int height)
        {
            // width and height go straight to the native resize with no validation, so zero or
            // negative sizes are left to the native side to handle.
            Module1.Resize(this.m_Instance, width, height);
            GC.KeepAlive(this);
        }
        public unsafe void SaveDepthBuffer()
        {
            Module1.SaveDepthBuffer(this.m_Instance);
            GC.KeepAlive(this);
        }
        public unsafe void SaveFontMap()
        {
            Module1.SaveFontMap(this.m_Instance);
            GC.KeepAlive(this);
        }
        public unsafe void SetApertureSize(int size)
        {
            Module1.SetApertureSize(this.m_Instance, size);
            GC.KeepAlive(this);
        }
        public unsafe void SetNumberClipPlanes(int value)
        {
            Module1.SetNumberClipPlanes(this.m_Instance, value);
            GC.KeepAlive(this);
        }
        public unsafe void SetClipValues(double xMin, double xMax, double yMin, double yMax, double zMin, double zMax)
        {
            // The six bounds are passed as min/max pairs per axis; nothing here checks that each
            // min is below its max.
            Module1.SetClipValues(this.m_Instance, xMin, xMax, yMin, yMax, zMin, zMax);
            GC.KeepAlive(this);
        }
        public unsafe void SetDisplayMode(Display.Enum.DisplayMode mode)
        {
            // The cast keeps the numeric value, so each Display.Enum.DisplayMode member must have
            // the same underlying number as the FaceDisplayMode member it stands for; a value with
            // no match is still passed through.
            Module1.SetDisplayMode(this.m_Instance, (SelmeVex.View.FaceDisplayMode)mode);
            GC.KeepAlive(this);
        }
        public unsafe void SetDollHouse([MarshalAs(UnmanagedType.U1)] bool value)
        {
            Module1.SetDollHouse(this.m_Instance, value);
            GC.KeepAlive(this);
        }
        public unsafe void SetEdgeDisplayMode(Display.Enum.EdgeDisplayMode mode)
        {
            // This uses the same numeric-value conversion as SetDisplayMode, here onto the native
            // EdgeDisplayMode.
            Module1.SetEdgeDisplayMode(this.m_Instance, (SelmeVex.View.EdgeDisplayMode)mode);
            GC.KeepAlive(this);
        }
        public unsafe void SetGridDisplay([MarshalAs(UnmanagedType.U1)] bool value)
        {
            Module1.SetGridDisplay(this.m_Instance, value);
            GC.KeepAlive(this);
        }
        public unsafe void SetGridOriginDisplay([MarshalAs(UnmanagedType.U1)] bool value)
        {
            Module1.SetGridOriginDisplay(this.m_Instance, value);
            GC.KeepAlive(this);
        }
        public unsafe void SetGridType(Display.Enum.GridMode mode)
        {
            // OFF is treated as "no grid".
            if (mode == Display.Enum.GridMode.OFF)
            {
                // Only visibility changes here; the native grid style stays as it was.
                Module1.SetGridDisplay(this.m_Instance, false);
            }
            else
            {
                // Display is enabled before the style is set, so choosing any non-OFF mode makes
                // the grid visible even if SetGridDisplay(false) was called earlier.
                Module1.SetGridDisplay(this.m_Instance, true);
                // GridMode converts to GridStyle by numeric value, so each non-OFF GridMode value
                // must equal the number of the native style it selects.
                Module1.SetGridStyle(this.m_Instance, (SelmeVex.AB_Attributes.GridStyle)mode);
            }
            // One KeepAlive covers the native calls in either branch.
            GC.KeepAlive(this);
        }
        public unsafe void SetIsPage([MarshalAs(UnmanagedType.U1)] bool value)
        {
            Module1.SetIsPage(this.m_Instance, value);
            GC.KeepAlive(this);
        }
        public void SetMouseDisplay([MarshalAs(UnmanagedType.U1)] bool value)
        {
        }
        public void SetMouseLocation(Display.Math.Vector2 point)
        {
        }
        public unsafe void SetPerspective([MarshalAs(UnmanagedType.U1)] bool value)
        {
            Module1.SetPerspective(this.m_Instance, value);
            GC.KeepAlive(this);
        }
        public unsafe void SetSelectionWindowDisplay([MarshalAs(UnmanagedType.U1)] bool value)
        {
            Module1.SetSelectionWindowDisplay(this.m_Instance, value);
            GC.KeepAlive(this);
        }
        public unsafe void SetTriadDisplay([MarshalAs(UnmanagedType.U1)] bool value)
        {
            Module1.SetTriadDisplay(this.m_Instance, value);
            GC.KeepAlive(this);
        }
        public void SetWorkPlane(Display.Entities.Data.Plane plane)
        {
        }
        public unsafe void TessellateWireframe([MarshalAs(UnmanagedType.U1)] bool value)
        {
            Module1.TessellateWireframe(this.m_Instance, value);
            GC.KeepAlive(this);
        }
        public unsafe double Extents
        {
            get
            {
                // Extents has both a native getter and a native setter, while ExtentsX and
                // ExtentsY below are read-only queries of the same native instance.
                double extents = Module1.GetExtents(this.m_Instance);
                GC.KeepAlive(this);
                return extents;
            }
            set
            {
                Module1.SetExtents(this.m_Instance, value);
                GC.KeepAlive(this);
            }
        }
        public unsafe double ExtentsX
        {
            get
            {
                double extentsX = Module1.GetExtentsX(this.m_Instance);
                GC.KeepAlive(this);
                return extentsX;
            }
        }
        public unsafe double ExtentsY
        {
            get
            {
                double extentsY = Module1.GetExtentsY(this.m_Instance);
                GC.KeepAlive(this);
                return extentsY;
            }
        }
        public unsafe double UnitsToPixelRatioX
        {
            get
            {
                // Nothing is cached: each read queries the native instance again.
                double ratio = Module1.GetUnitsToPixelRatioX(this.m_Instance);
                GC.KeepAlive(this);
                return ratio;
            }
        }
        public unsafe double UnitsToPixelRatioY
        {
            get
            {
                double ratio = Module1.GetUnitsToPixelRatioY(this.m_Instance);
                GC.KeepAlive(this);
                return ratio;
            }
        }
    } 
}
