using System.Runtime.ExceptionServices;
using Display.zRoot;
using Display.Math;
namespace Display;

public class Camera : CameraHandle
{
	public unsafe Vector3 Origin
	{
		get
		{
			return new Vector3(*(SelmeVex.AB_Math.Vector3*)m_Instance);
		}
	}
}
