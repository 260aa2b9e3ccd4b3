/*
 * HandleError passes an exception to the static OnError subscribers and does nothing when none are
 * attached.
 */
using System;

namespace SelmeVex.EvneZo;

public class SendErrorToNet_Net
{
	public delegate void OnErrorHandler(Exception ex);
	public static event OnErrorHandler OnError;
	public static void HandleError(Exception ex)
	{
		OnErrorHandler onErrorHandler = SendErrorToNet_Net.OnError;
		if (onErrorHandler != null)
		{
			onErrorHandler(ex);
		}
	}
}
