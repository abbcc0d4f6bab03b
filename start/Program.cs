/*
 * With --seed N, seeds Random first; then builds the scene, runs one frame and runs stdin commands
 * until input ends or quit, logging exceptions and carrying on.
 */
using System;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		if (args.Length > 1 && args[0] == "--seed") UnityEngine.Random.InitState(int.Parse(args[1]));
		Scene.Build();
		Engine.Frame();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			try
			{
				if (!Commands.Execute(line)) break;
			}
			catch (Exception e)
			{
				Debug.Log(e);
			}
		}
	}
}
