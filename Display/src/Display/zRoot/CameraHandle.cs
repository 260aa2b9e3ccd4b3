/*
 * Holds a native camera pointer and releases it through Module1.delete unless ownedByDisplay is
 * set. Both release paths null the pointer after deleting, so a second Dispose does nothing.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Display.zRoot;

public class CameraHandle : IDisposable
{
	internal unsafe SelmeVex.View.Camera* m_Instance;
	internal bool ownedByDisplay;
	private unsafe void ReleaseInstance()
	{
		SelmeVex.View.Camera* instance = this.m_Instance;
		// An owned pointer is neither deleted nor nulled, so GetInstance still returns it.
		if (instance != null && !ownedByDisplay)
		{
			Module1.delete(instance, 96uL);
			this.m_Instance = null;
		}
	}
	private unsafe void ReleaseInstanceOnFinalize()
	{
		SelmeVex.View.Camera* instance = this.m_Instance;
		if (instance != null && !ownedByDisplay)
		{
			Module1.delete(instance, 96uL);
			this.m_Instance = null;
		}
	}
	[HandleProcessCorruptedStateExceptions]
	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			ReleaseInstance();
			return;
		}
		ReleaseInstanceOnFinalize();
	}
	public void Dispose()
	{
		Dispose(disposing: true);
		// Called after the release so the object is not also queued for finalization.
		GC.SuppressFinalize(this);
		GC.KeepAlive(this);
	}
	internal unsafe CameraHandle(SelmeVex.View.Camera* instance)
	{
		m_Instance = instance;
		ownedByDisplay = false;
	}
	internal unsafe SelmeVex.View.Camera* GetInstance()
	{
		return m_Instance;
	}
}
