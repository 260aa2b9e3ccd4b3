/*
 * Forwards view operations (pan, rotate, zoom and camera get or set) to native functions, each
 * passing the render service pointer stored at construction. Most methods are one native call
 * followed by GC.KeepAlive, which keeps this wrapper reachable until the call has returned. Two
 * methods combine steps: ViewChangeAnimate sets the camera, then the extents, then draws, and
 * ZoomWindow_Animate converts two pixel corners to 3D points and zooms to their box.
 */
using System;
using System.Runtime.ExceptionServices;
using Display.Math;
using Display.Entities.Data;
namespace Display;

public class View
{
	private unsafe SelmeVex.RenderService.RenderService* renderService;
	public unsafe void Pan(double deltaX, double deltaY)
	{
		Module1.View_Pan(renderService, deltaX, deltaY);
		GC.KeepAlive(this);
	}
	public unsafe void Rotate(float angleX, float angleY)
	{
		Module1.View_Rotate(renderService, angleX, angleY);
		GC.KeepAlive(this);
	}
	public unsafe void RotateCamera(float angleX, float angleY)
	{
		Module1.View_RotateCamera(renderService, angleX, angleY);
		GC.KeepAlive(this);
	}
	public unsafe void ViewByAngle(double horizontalAngle, double verticalAngle)
	{
		Module1.View_ViewByAngle(renderService, horizontalAngle, verticalAngle);
		GC.KeepAlive(this);
	}
	public unsafe void Zoom(BoundingBox box)
	{
		Module1.View_Zoom(renderService, box.m_Instance);
		GC.KeepAlive(this);
	}
	public unsafe void Zoom(double delta, Vector2 origin)
	{
		Module1.View_ZoomAt(renderService, delta, origin.m_Instance);
		GC.KeepAlive(this);
	}
	public unsafe void Zoom(float delta)
	{
		// The float delta is widened to double, and this overload then calls the native View_Zoom
		// overload that takes a number.
		Module1.View_Zoom(renderService, (double)delta);
		GC.KeepAlive(this);
	}
	public unsafe void Zoom_NoDraw(BoundingBox box)
	{
		Module1.View_Zoom_NoDraw(renderService, box.m_Instance);
		GC.KeepAlive(this);
	}
	public unsafe void ZoomAll()
	{
		Module1.View_ZoomAll(renderService);
		GC.KeepAlive(this);
	}
	public unsafe void ZoomAll_Animate()
	{
		Module1.View_ZoomAll_Animate(renderService);
		GC.KeepAlive(this);
	}
	public unsafe void ZoomAll_NoDraw()
	{
		Module1.View_ZoomAll_NoDraw(renderService);
		GC.KeepAlive(this);
	}
	public unsafe void ZoomExtents(double extents)
	{
		Module1.SetExtents(renderService, extents);
		GC.KeepAlive(this);
	}
	public unsafe void ZoomToCenter()
	{
		Module1.View_ZoomToCenter(renderService);
		GC.KeepAlive(this);
	}
	/// <summary>A copy of the current camera on each read; setting it copies the given camera in.</summary>
	public unsafe Camera Camera
	{
		get
		{
			// Each read wraps a new Camera around the pointer the native getter returns. That
			// wrapper starts with ownedByDisplay false, so disposing it deletes that native
			// camera.
			Camera camera = new Camera(Module1.View_GetCamera(renderService));
			GC.KeepAlive(this);
			return camera;
		}
		set
		{
			Module1.View_SetCamera(renderService, value.m_Instance);
			GC.KeepAlive(this);
		}
	}
	/// <summary>Ends at the second camera and extents; the stand-in renderer shows no frames between.</summary>
	public unsafe void ViewChangeAnimate(Camera before, double beforeExtents, Camera after, double afterExtents)
	{
		// Camera and extents are both set before Draw, so the single drawn frame uses both new
		// values.
		Camera = after;
		Module1.SetExtents(renderService, afterExtents);
		Module1.Draw(renderService);
		GC.KeepAlive(this);
	}
	/// <summary>Shows the plan rectangle between two window corners, in pixels as the zoom window's clicks give them.</summary>
	public unsafe void ZoomWindow_Animate(Vector2 corner1, Vector2 corner2)
	{
		BoundingBox box = new BoundingBox();
		// Pixel coordinates are truncated to int before the conversion, so corner (10.7, 20.2)
		// becomes pixel (10, 20).
		box.Add(new Vector3(Module1.PixelTo3D(renderService, (int)corner1.X, (int)corner1.Y)));
		box.Add(new Vector3(Module1.PixelTo3D(renderService, (int)corner2.X, (int)corner2.Y)));
		Zoom(box);
		GC.KeepAlive(this);
	}
	internal unsafe View(SelmeVex.RenderService.RenderService* renderService)
	{
		this.renderService = renderService;
	}
}
