/*
 * Opens a calculation folder through a native handle and draws its contents into a RenderWindow's
 * scene. Every Display method forwards to a single native call. A mode string chooses what is
 * drawn, and the enum and int arguments follow as plain ints. The count methods take a ulong from
 * the native side and return it as an int. Each call ends with GC.KeepAlive(this), so the wrapper
 * is not collected while m_Instance is still in use.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Display.zRoot;

namespace Display;

public unsafe class ProjectExplorer : NativeHandle
{
	/// <summary>
	/// These numbers reach the native side as ints through DisplayText, so their values matter.
	/// NONE through PARENT are 0 to 13. Invalid, Reflectance, Transmittance and ParentID reuse 0,
	/// 2, 3 and 13. FormFactor follows ParentID, so it takes 14, and the rest run on to FinalFlux
	/// at 23.
	/// </summary>
	public enum DataType
	{
		NONE,
		AREA,
		REFL,
		TRANS,
		E,
		EI,
		EO,
		FLUX,
		FLUXI,
		FLUXO,
		M,
		MI,
		MO,
		PARENT,
		Invalid = NONE,
		Reflectance = REFL,
		Transmittance = TRANS,
		ParentID = PARENT,
		FormFactor,
		InitialIlluminance,
		InterIlluminance,
		FinalIlluminance,
		InitialExitance,
		InterExitance,
		FinalExitance,
		InitialFlux,
		InterFlux,
		FinalFlux
	}

	/// <summary>
	/// USER to BLOCKER are 0 to 4, and each capitalised name is the same value as its upper-case
	/// twin.
	/// </summary>
	public enum SurfaceType
	{
		USER,
		MOTHER,
		DISC,
		LUMS,
		BLOCKER,
		User = USER,
		Mother = MOTHER,
		Disc = DISC,
		Lums = LUMS,
		Blocker = BLOCKER
	}

	/// <summary>Opens the calculation folder; FileReadErrors tells whether it could be read.</summary>
	public ProjectExplorer(string directory) : base(Module1.ProjectExplorer_New(directory))
	{
	}

	// The Display methods below draw the explorer's data for the given surface type into the
	// window's scene; an explorer holding no surfaces adds nothing.
	public void DisplayEdges(RenderWindow renderWindow, SurfaceType type)
	{
		Module1.ProjectExplorer_Display(m_Instance, renderWindow.m_Instance, "Edges", (int)type);
		GC.KeepAlive(this);
	}

	public void DisplayFaces(RenderWindow renderWindow, SurfaceType type)
	{
		Module1.ProjectExplorer_Display(m_Instance, renderWindow.m_Instance, "Faces", (int)type);
		GC.KeepAlive(this);
	}

	public void DisplayText(RenderWindow renderWindow, SurfaceType type, bool displayIDs, DataType dataType)
	{
		// displayIDs picks the "TextIDs" mode over "Text". An alias such as Reflectance sends the
		// same int as REFL.
		Module1.ProjectExplorer_Display(m_Instance, renderWindow.m_Instance, displayIDs ? "TextIDs" : "Text", (int)type, (int)dataType);
		GC.KeepAlive(this);
	}

	public void DisplayFaceMarkers(RenderWindow renderWindow, SurfaceType type, int surfaceID)
	{
		Module1.ProjectExplorer_Display(m_Instance, renderWindow.m_Instance, "FaceMarkers", (int)type, surfaceID);
		GC.KeepAlive(this);
	}

	public void DisplayCalcGrid(RenderWindow renderWindow, int calcPlaneID, int calcType, int heatMapType)
	{
		// The calc plane id, calc type and heat map type go to the native side as they are, with
		// no range check here.
		Module1.ProjectExplorer_Display(m_Instance, renderWindow.m_Instance, "CalcGrid", calcPlaneID, calcType, heatMapType);
		GC.KeepAlive(this);
	}

	public void DisplayAuxiliaryEntities(RenderWindow renderWindow)
	{
		Module1.ProjectExplorer_Display(m_Instance, renderWindow.m_Instance, "AuxiliaryEntities");
		GC.KeepAlive(this);
	}

	public void DisplayAuxiliaryText(RenderWindow renderWindow)
	{
		Module1.ProjectExplorer_Display(m_Instance, renderWindow.m_Instance, "AuxiliaryText");
		GC.KeepAlive(this);
	}

	/// <summary>
	/// Clears the window's scene first, then this explorer's own data.
	/// </summary>
	public void Clear(RenderWindow renderWindow)
	{
		Module1.Scene_Clear(renderWindow.m_Instance);
		Module1.ProjectExplorer_Clear(m_Instance);
		GC.KeepAlive(this);
	}

	public void LoadAuxiliaryData(RenderWindow renderWindow)
	{
		Module1.ProjectExplorer_LoadAuxiliaryData(m_Instance);
		GC.KeepAlive(this);
	}

	public int NumberOfCalcPlanes(int mode)
	{
		ulong count = Module1.ProjectExplorer_NumberOfCalcPlanes(m_Instance, mode);
		// Guards the narrowing cast below. A count of 3,000,000,000 throws here rather than
		// wrapping to a negative int.
		if (count > int.MaxValue)
		{
			// Message text differs from the other counts but the limit checked is the same
			// int.MaxValue.
			throw new SystemException("data is larger than UNT_MAX");
		}
		GC.KeepAlive(this);
		return (int)count;
	}

	public int NumberOfBlockerFaces()
	{
		// This check and the same check in the other face counts reject values above int.MaxValue
		// before the cast.
		ulong count = Module1.ProjectExplorer_NumberOfBlockerFaces(m_Instance);
		if (count > int.MaxValue)
		{
			throw new SystemException("data is larger than INT_MAX");
		}
		GC.KeepAlive(this);
		return (int)count;
	}

	public int NumberOfDiscFaces()
	{
		ulong count = Module1.ProjectExplorer_NumberOfDiscFaces(m_Instance);
		if (count > int.MaxValue)
		{
			throw new SystemException("data is larger than INT_MAX");
		}
		GC.KeepAlive(this);
		return (int)count;
	}

	public int NumberOfLumsFaces()
	{
		ulong count = Module1.ProjectExplorer_NumberOfLumsFaces(m_Instance);
		if (count > int.MaxValue)
		{
			throw new SystemException("data is larger than INT_MAX");
		}
		GC.KeepAlive(this);
		return (int)count;
	}

	public int NumberOfMotherFaces()
	{
		ulong count = Module1.ProjectExplorer_NumberOfMotherFaces(m_Instance);
		if (count > int.MaxValue)
		{
			throw new SystemException("data is larger than INT_MAX");
		}
		GC.KeepAlive(this);
		return (int)count;
	}

	public int NumberOfUserFaces()
	{
		ulong count = Module1.ProjectExplorer_NumberOfUserFaces(m_Instance);
		if (count > int.MaxValue)
		{
			throw new SystemException("data is larger than INT_MAX");
		}
		GC.KeepAlive(this);
		return (int)count;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public bool FileReadErrors()
	{
		// The native result is read first and returned only after KeepAlive.
		bool result = Module1.ProjectExplorer_FileReadErrors(m_Instance);
		GC.KeepAlive(this);
		return result;
	}
}
