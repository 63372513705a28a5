using System.Runtime.CompilerServices;

// ReadOptions is internal: the tests reach it.
[assembly: InternalsVisibleTo("DNP3Slave.Tests")]
