using System.Runtime.CompilerServices;
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
