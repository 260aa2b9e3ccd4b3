/*
 * Drives the native selection through the render service pointer. Ids are added one by one or from
 * a sequence, the selection can be cleared, and the highlight color is converted to native form
 * before it is passed.
 */
using System;
using System.Runtime.ExceptionServices;
namespace Display;

public class Selected
{
	private unsafe SelmeVex.RenderService.RenderService* renderService;
	public unsafe void Add(uint appId)
	{
		Module1.Selected_Add(renderService, appId);
		GC.KeepAlive(this);
	}
	public unsafe void Clear()
	{
		Module1.Selected_Clear(renderService);
		GC.KeepAlive(this);
	}
	public void Add(System.Collections.Generic.IEnumerable<uint> appIds)
	{
		// Every id, repeats included, is forwarded separately.
		foreach (uint appId in appIds)
		{
			Add(appId);
		}
	}
	public unsafe void SetColor(Display.Entities.Data.ColorRGBA color)
	{
		Module1.Selected_SetColor(renderService, color.ToNative());
		GC.KeepAlive(this);
	}
	internal unsafe Selected(SelmeVex.RenderService.RenderService* renderService)
	{
		this.renderService = renderService;
	}
}
