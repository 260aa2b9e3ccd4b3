/*
 * Wraps a native render service pointer and frees it on Dispose unless ownedByDisplay is set.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Display.zRoot;

public class RenderServiceHandle : IDisposable
{
	internal unsafe SelmeVex.RenderService.RenderService* m_Instance;
	internal bool ownedByDisplay;
	private unsafe void ReleaseInstance()
	{
		SelmeVex.RenderService.RenderService* instance = this.m_Instance;
		// Clearing the pointer after freeing makes a second Dispose do nothing; when
		// ownedByDisplay is set, the pointer is left alone.
		if (instance != null && !ownedByDisplay)
		{
			SelmeVex.RenderService.RenderService* ptr = instance;
			// Native cleanup runs before the memory is freed; reversing the order would operate on
			// deleted memory.
			Module1.RenderService_Destructor(ptr);
			// 656 is the native object size expected by the matching delete.
			Module1.delete(ptr, 656uL);
			this.m_Instance = null;
		}
	}
	/// <summary>
	/// Same steps as ReleaseInstance, taken on the disposing=false path.
	/// </summary>
	private unsafe void ReleaseInstanceOnFinalize()
	{
		SelmeVex.RenderService.RenderService* instance = this.m_Instance;
		if (instance != null && !ownedByDisplay)
		{
			SelmeVex.RenderService.RenderService* ptr = instance;
			Module1.RenderService_Destructor(ptr);
			Module1.delete(ptr, 656uL);
			this.m_Instance = null;
		}
	}
	/// <summary>
	/// Returns null once the instance has been released.
	/// </summary>
	internal unsafe SelmeVex.RenderService.RenderService* GetInstance()
	{
		return m_Instance;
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
		GC.SuppressFinalize(this);
		// Keeps this object reachable until Dispose has finished with the native pointer.
		GC.KeepAlive(this);
	}
	internal unsafe RenderServiceHandle(SelmeVex.RenderService.RenderService* instance)
	{
		m_Instance = instance;
		// A handle made here owns the service and frees it on Dispose.
		ownedByDisplay = false;
	}
}
