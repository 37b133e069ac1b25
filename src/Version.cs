using System.Reflection;

[assembly: AssemblyVersion("0.8.53.0")]
