/*
 * Wraps a native render service pointer in small classes, each forwarding calls to one area: debug
 * errors, highlighting, lighting, face materials and picking. Every method walks the accessor
 * chain from the pointer (Scene(), then Attribute(), Lighting() or Picking()) on each call, so
 * nothing but the pointer is held between calls. Managed values are turned into native ones on the
 * way: colors through ToNative and vectors through their m_Instance. The constructors are
 * internal, so only code in this assembly hands out these wrappers. None of them frees the
 * pointer, which must stay valid for as long as a wrapper is used.
 */
using SelmeVex;
using SelmeVex.FaceMaterials;
using Display.zRoot;
using Display.Entities.Data;
using Display.Math;

namespace Display
{
    /// <summary>
    /// Forwards to the render service's debug calls, each of which raises one kind of error on
    /// demand.
    /// </summary>
    public class Debug_Tools
    {
        /// <summary>
        /// Native pointer given at construction and dereferenced by every method; this class never
        /// releases it.
        /// </summary>
        unsafe SelmeVex.RenderService.RenderService* renderService;
        internal unsafe Debug_Tools(SelmeVex.RenderService.RenderService* renderService)
        {
            this.renderService = renderService;
        }
        public unsafe void Generate_Error()
        {
            renderService->Debug().Generate_Error();
        }
        public unsafe void Generate_Error_BAD_DATA()
        {   // Generate an BAD_DATA error
            renderService->Debug().Generate_Error_BAD_DATA();
        }
        public unsafe void Generate_Error_OPENGL()
        {   // Generate an OPENGL error
            renderService->Debug().Generate_Error_OPENGL();
        }
        public unsafe void Generate_Error_RUNTIME()
        {   // Generate an RUNTIME error
            renderService->Debug().Generate_Error_RUNTIME();
        }
        public unsafe void Generate_Error_SHADER()
        {   // Generate an SHADER error
            renderService->Debug().Generate_Error_SHADER();
        }
        public unsafe void Generate_Error_SHUTDOWN()
        {   // Generate an SHUTDOWN error
            renderService->Debug().Generate_Error_SHUTDOWN();
        }
        public unsafe void Generate_Error_STARTUP()
        {   // Generate an STARTUP error
            renderService->Debug().Generate_Error_STARTUP();
        }
        public unsafe void Generate_Error_WARNING()
        {   // Generate an WARNING error
            renderService->Debug().Generate_Error_WARNING();
        }
    }
}

namespace Display
{
    /// <summary>
    /// Adds application ids to the scene's highlight set, clears that set, and sets its color.
    /// </summary>
    public class HighLight
    {
        unsafe SelmeVex.RenderService.RenderService* renderService;
        internal unsafe HighLight(SelmeVex.RenderService.RenderService* renderService)
        {
            this.renderService = renderService;
        }
        public unsafe void Add(uint appId)
        {
            renderService->Scene().Attribute().HighLight().Add(appId);
        }
        public unsafe void Clear()
        {
            renderService->Scene().Attribute().HighLight().Clear();
        }
        /// <summary>
        /// Sends each id in turn through the single-id Add. An empty sequence changes nothing,
        /// duplicates are passed on as given, and a null sequence throws when the foreach starts.
        /// </summary>
        public void Add(System.Collections.Generic.IEnumerable<uint> appIds)
        {
            foreach (uint appId in appIds)
                Add(appId);
        }
        /// <summary>
        /// The managed color is converted with ToNative before it reaches the native setter.
        /// </summary>
        public unsafe void SetColor(ColorRGBA color)
        {
            renderService->Scene().Attribute().HighLight().SetColor(color.ToNative());
        }
    }
}

namespace Display
{
    /// <summary>
    /// Each setter passes its value straight to the scene's lighting, with no range check here.
    /// Ambient_* calls go through the Ambient() sub-object, and the rest go through Lighting()
    /// itself.
    /// </summary>
    public class Lighting
    {
        unsafe SelmeVex.RenderService.RenderService* renderService;
        internal unsafe Lighting(SelmeVex.RenderService.RenderService* renderService)
        {
            this.renderService = renderService;
        }
        public unsafe void AdvancedRendering(bool value)
        {
            renderService->Scene().Lighting().AdvancedRendering(value);
        }
        public unsafe void FaceMaterial_On(bool  value)
        {
            renderService->Scene().Lighting().FaceMaterial_On(value);
        }
        public unsafe void Ambient_On(bool value)
        {
            renderService->Scene().Lighting().Ambient().On(value);
        }
        public unsafe void Ambient_Level(double value)
        {
            renderService->Scene().Lighting().Ambient().Level(value);
        }
        public unsafe void Ambient_SSAO_On(bool value)
        {
            renderService->Scene().Lighting().Ambient().SSAO_On(value);
        }
        public unsafe void Ambient_SSAO_Bias(double value)
        {
            renderService->Scene().Lighting().Ambient().SSAO_Bias(value);
        }
        public unsafe void Ambient_SSAO_KernelSize(int  value)
        {
            renderService->Scene().Lighting().Ambient().SSAO_KernelSize(value);
        }
        public unsafe void Ambient_SSAO_Radius(double value)
        {
            renderService->Scene().Lighting().Ambient().SSAO_Radius(value);
        }
        public unsafe void Ambient_SSAO_NoiseTextureSize(int  value)
        {
            renderService->Scene().Lighting().Ambient().SSAO_NoiseTextureSize(value);
        }
        public unsafe void SunLight_On(bool value)
        {
            renderService->Scene().Lighting().SunLight_On(value);
        }
        public unsafe void SunLight_Color(ColorRGBA value)
        {
            renderService->Scene().Lighting().SunLight_Color(value.ToNative());
        }
        /// <summary>
        /// Passes the vector's native m_Instance as it stands.
        /// </summary>
        public unsafe void SunLight_Direction(Vector3 value)
        {
            renderService->Scene().Lighting().SunLight_Direction(value.m_Instance);
        }
        public unsafe  void LightPattern(double step_xy, double  step_z, double offset_z)
        {
           renderService->Scene().Lighting().LightPattern(step_xy, step_z, offset_z);
        }
        public unsafe void  LightPattern_CutOff(double value)
        {
            renderService->Scene().Lighting().LightPattern_CutOff(value);
        }
        public unsafe void LightPattern_OuterCutOff(double value)
        {
            renderService->Scene().Lighting().LightPattern_OuterCutOff(value);
        }
    }
}

namespace Display
{
    /// <summary>
    /// Adds, removes and clears the scene's face materials, removing them by name rather than by
    /// object.
    /// </summary>
    public class Material
    {
        unsafe SelmeVex.RenderService.RenderService* renderService;
        internal unsafe Material(SelmeVex.RenderService.RenderService* renderService)
        {
            this.renderService = renderService;
        }
        public unsafe void Add(FaceMaterials.FaceMaterial faceMaterial)
        {
            // A material released by Dispose has a null m_Instance and is skipped without error,
            // but a null faceMaterial itself throws.
            if (faceMaterial.m_Instance != null)
                renderService->Scene().Attribute().FaceMaterial().Add(faceMaterial.m_Instance);
        }
        public unsafe void Clear()
        {
            renderService->Scene().Attribute().FaceMaterial().Clear();
        }
        public unsafe void Remove(string appName)
        {
            renderService->Scene().Attribute().FaceMaterial().Remove(appName);
        }
    }
}

namespace Display
{
    /// <summary>
    /// Picks entity ids at one pixel or within a pixel window, and switches pick generation and
    /// buffer saving through the native picking object.
    /// </summary>
    public class Picking
    {
        public enum WindowMode
        {
            INSIDE = 0,
            INSIDE_CROSSING = 1,
            /// <summary>
            /// CROSSING is an alias of INSIDE_CROSSING with the same value 1, so the two behave
            /// identically.
            /// </summary>
            CROSSING = INSIDE_CROSSING
        }
        unsafe SelmeVex.RenderService.RenderService* renderService;
        internal unsafe Picking(SelmeVex.RenderService.RenderService* renderService)
        {
            this.renderService = renderService;
        }
        public unsafe void SaveBuffer()
        {
            renderService->Scene().Picking().SaveBuffer();
        }
        public unsafe void SetGeneration(bool value)
        {
            renderService->Scene().Picking().SetGeneration(value);
        }
        /// <summary>
        /// Ids of the entities within the pick aperture around the pixel, the one drawn on top
        /// first.
        /// </summary>
        public unsafe System.Collections.Generic.List<uint> GetEntityIds(int positionX, int positionY)
        {
            return renderService->Scene().Picking().GetEntityIds(positionX, positionY);
        }
        /// <summary>
        /// Ids of the entities in the window between two pixel corners: INSIDE takes those wholly
        /// inside, INSIDE_CROSSING also those crossing its border.
        /// </summary>
        public unsafe System.Collections.Generic.List<uint> GetEntityIds(Vector2 corner1, Vector2 corner2, WindowMode mode)
        {
            // The mode is reduced to a bool that is true only for INSIDE. INSIDE_CROSSING and its
            // alias CROSSING (both 1) pass false, and so would any other integer cast to
            // WindowMode.
            return renderService->Scene().Picking().GetEntityIds(corner1.m_Instance, corner2.m_Instance, mode == WindowMode.INSIDE);
        }
    }
}
