/*
 * Adds entities to, and clears, the pick set of a native render service given at construction;
 * each call forwards to a native function and then keeps this wrapper reachable.
 */
using System;
using System.Runtime.ExceptionServices;
namespace Display;

public class PickPoint
{
	private unsafe SelmeVex.RenderService.RenderService* renderService;
	public unsafe void Add(Display.Entities.Entity entity)
	{
		SelmeVex.Entities.Entity* instance = entity.m_Instance;
		// An entity with no native instance is skipped, and its ownership flag stays as it was.
		if (instance != null)
		{
			Module1.PickPoint_Add(renderService, instance);
			entity.ownedByDisplay = true;
		}
		GC.KeepAlive(this);
	}
	public unsafe void Clear()
	{
		Module1.PickPoint_Clear(renderService);
		GC.KeepAlive(this);
	}
	internal unsafe PickPoint(SelmeVex.RenderService.RenderService* renderService)
	{
		this.renderService = renderService;
	}
}
