using System;
using System.IO;
using Xunit;

// The engine stand-in keeps one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the example as README says, in a fresh data folder, and returns what it printed.</summary>
static class Run
{
	public static string NewDevice() => Directory.CreateTempSubdirectory("pitcrew").FullName;

	public static string Example(string data, params string[] args) =>
		Printed(() => Program.Main([args[0], "--data", data, .. args[1..]]));

	public static string Step(string step) => Printed(() => Program.Step(step));

	static string Printed(Action run)
	{
		var output = new StringWriter();
		var console = Console.Out;
		Console.SetOut(output);
		try { run(); }
		finally { Console.SetOut(console); }
		return output.ToString();
	}

	/// <summary>What the last screen of a run showed.</summary>
	public static string LastScreen(string output) => output.Substring(output.LastIndexOf("== "));
}
