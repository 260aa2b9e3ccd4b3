/*
 * An empty class with only a parameterless constructor and no state.
 */
using System.Runtime.ExceptionServices;

namespace Display.Tessellate;

public class SplineTess
{
	public SplineTess()
	{
	}
}
