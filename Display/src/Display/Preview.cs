/*
 * Holds a native render service pointer and forwards preview calls to it. Add hands over an
 * entity's native instance and marks the entity owned by the display, Clear empties the preview,
 * and Remove drops one item by app id.
 */
using System;
using System.Runtime.ExceptionServices;
namespace Display;

public class Preview
{
	private unsafe SelmeVex.RenderService.RenderService* renderService;
	public unsafe void Add(Display.Entities.Entity entity)
	{
		SelmeVex.Entities.Entity* instance = entity.m_Instance;
		// An entity with no native instance is skipped without error.
		if (instance != null)
		{
			Module1.Preview_Add(renderService, instance);
			// The engine now holds the entity, so the managed handle gives up deleting it.
			entity.ownedByDisplay = true;
		}
		GC.KeepAlive(this);
	}
	public unsafe void Clear()
	{
		Module1.Preview_Clear(renderService);
		GC.KeepAlive(this);
	}
	public unsafe void Remove(uint appId)
	{
		Module1.Preview_Remove(renderService, appId);
		GC.KeepAlive(this);
	}
	internal unsafe Preview(SelmeVex.RenderService.RenderService* renderService)
	{
		this.renderService = renderService;
	}
}
