// The tests reach the cloud client's record calls.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("IXRARIX.Tests")]
