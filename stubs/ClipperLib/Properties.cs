// Stand-in for ClipperLib: its region engine is shared with the ClipperLibrary stand-in.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("ClipperLibrary")]
