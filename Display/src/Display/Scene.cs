/*
 * Forwards scene edits to the native render service pointer given at construction. Entities go in
 * by native instance, with ownership passing to the display, and come out singly or in bulk by app
 * id.
 */
using System;
using System.Runtime.ExceptionServices;
namespace Display;

public class Scene
{
	private unsafe SelmeVex.RenderService.RenderService* renderService;
	public unsafe void Add(Display.Entities.Entity entity)
	{
		SelmeVex.Entities.Entity* instance = entity.m_Instance;
		if (instance != null)
		{
			Module1.Scene_Add(renderService, instance);
			// The scene now owns the native entity; the entity handle must not delete it.
			entity.ownedByDisplay = true;
			GC.KeepAlive(this);
			return;
		}
		// Unlike a skip, an entity with no native instance makes Add throw, and nothing is added.
		Module1._CxxThrowException(0, 0);
	}
	public unsafe void Clear()
	{
		Module1.Scene_Clear(renderService);
		GC.KeepAlive(this);
	}
	public unsafe void Remove(uint appId)
	{
		Module1.Scene_Remove(renderService, appId);
		GC.KeepAlive(this);
	}
	public void Remove(System.Collections.Generic.IEnumerable<uint> appIds)
	{
		// Each id costs its own native call, so an empty sequence changes nothing.
		foreach (uint appId in appIds)
		{
			Remove(appId);
		}
	}
	internal unsafe Scene(SelmeVex.RenderService.RenderService* renderService)
	{
		this.renderService = renderService;
	}
}
