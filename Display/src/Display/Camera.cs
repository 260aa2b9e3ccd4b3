using System.Runtime.ExceptionServices;
using Display.zRoot;
using Display.Math;
namespace Display;

public class Camera : CameraHandle
{
	internal unsafe Camera(SelmeVex.View.Camera* instance) : base(instance)
	{
	}

	/// <summary>Moves the point the camera looks at; its direction stays.</summary>
	public unsafe void ViewCenter(Vector3 center)
	{
		m_Instance->origin = center.m_Instance;
	}

	public unsafe Vector3 Origin
	{
		get
		{
			return new Vector3(*(SelmeVex.AB_Math.Vector3*)m_Instance);
		}
	}
}
