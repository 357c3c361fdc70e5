// The start: plays Unity's part (scenes, frames, the user's actions from standard input) for the game's code.
using System;

public static class Program
{
	public static void Main()
	{
		Session.Start();
		string line;
		while((line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			try
			{
				Session.Do(line);
			}
			catch(Exception ex)
			{
				// As Unity logs a script's exception and goes on; the session still fails at the end.
				Console.WriteLine("error: " + ex);
				Environment.ExitCode = 1;
			}
		}
	}
}
