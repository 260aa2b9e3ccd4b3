using System;

namespace SelmeVex.EvneZo;

/// <summary>
/// Raised through SendErrorToNet_Net when the renderer cannot start its view; the designer then
/// warns the user and tries no restart.
/// </summary>
public class StartUpException : Exception
{
	public StartUpException(string message) : base(message)
	{
	}
}

/// <summary>
/// Raised through SendErrorToNet_Net for a renderer problem that is only reported; the view keeps
/// running.
/// </summary>
public class WarningException : Exception
{
	public WarningException(string message) : base(message)
	{
	}
}
