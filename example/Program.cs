// The start: plays Unity's part as host, on the stand-in engine in stubs/. It opens the main menu, then reads
// one command a line until the input ends or the game quits.
using System;
using UnityEngine;

Game.Start();
Console.WriteLine(Game.Help);
for (string line; !Engine.quit && (line = Console.ReadLine()) != null;)
{
    string output = Game.Command(line);
    if (output != null) Console.WriteLine(output);
}
