// The start: launches the game and feeds it the player's commands, one a line, until quit or end of input.
using System;
using UnityEngine;

Host.Launch();
string line;
while ((line = Console.ReadLine()) != null)
{
    Console.WriteLine("> " + line);
    if (!Host.Run(line)) break;
}
if (!Engine.QuitRequested) Host.Run("quit");
if (Engine.Exceptions > 0) Console.WriteLine("exceptions: " + Engine.Exceptions);
