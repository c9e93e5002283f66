// The start: loads the game's first scene and plays it, reading the player's commands from standard input.
using UnityEngine;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

static class Program
{
	static void Main()
	{
		Game.Start();
		Player.Play();
	}
}
