using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Display.zRoot;

namespace Display;

public unsafe class ProjectExplorer : xo
{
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
		PARENT
	}

	public enum SurfaceType
	{
		USER,
		MOTHER,
		DISC,
		LUMS,
		BLOCKER
	}

	/// <summary>
	/// Clears the window's scene first, then this explorer's own data.
	/// </summary>
	public void Clear(RenderWindow renderWindow)
	{
		Module1.jtb(renderWindow.m_Instance);
		Module1.hqi(m_Instance);
		GC.KeepAlive(this);
	}

	public void LoadAuxiliaryData(RenderWindow renderWindow)
	{
		Module1.hqm(m_Instance);
		GC.KeepAlive(this);
	}

	public int NumberOfCalcPlanes(int mode)
	{
		ulong num = Module1.hsa(m_Instance, mode);
		if (num > int.MaxValue)
		{
			// Message text differs from the other counts but the limit checked is the same
			// int.MaxValue.
			throw new SystemException("data is larger than UNT_MAX");
		}
		GC.KeepAlive(this);
		return (int)num;
	}

	public int NumberOfBlockerFaces()
	{
		ulong num = Module1.hsb(m_Instance);
		if (num > int.MaxValue)
		{
			throw new SystemException("data is larger than INT_MAX");
		}
		GC.KeepAlive(this);
		return (int)num;
	}

	public int NumberOfDiscFaces()
	{
		ulong num = Module1.hsc(m_Instance);
		if (num > int.MaxValue)
		{
			throw new SystemException("data is larger than INT_MAX");
		}
		GC.KeepAlive(this);
		return (int)num;
	}

	public int NumberOfLumsFaces()
	{
		ulong num = Module1.hsd(m_Instance);
		if (num > int.MaxValue)
		{
			throw new SystemException("data is larger than INT_MAX");
		}
		GC.KeepAlive(this);
		return (int)num;
	}

	public int NumberOfMotherFaces()
	{
		ulong num = Module1.hse(m_Instance);
		if (num > int.MaxValue)
		{
			throw new SystemException("data is larger than INT_MAX");
		}
		GC.KeepAlive(this);
		return (int)num;
	}

	public int NumberOfUserFaces()
	{
		ulong num = Module1.hsf(m_Instance);
		if (num > int.MaxValue)
		{
			throw new SystemException("data is larger than INT_MAX");
		}
		GC.KeepAlive(this);
		return (int)num;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public bool FileReadErrors()
	{
		bool result = Module1.hsg(m_Instance);
		GC.KeepAlive(this);
		return result;
	}
}
