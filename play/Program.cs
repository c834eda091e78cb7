/*
 * Builds the scene, then runs standard input's commands until quit.
 */
using System;

public static class Program
{
	public static int Main(string[] args)
	{
		Scene.Build();
		new Runner(Console.Out).Run(Console.In);
		return 0;
	}
}
