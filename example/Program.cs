// The example host: builds the Level, then reads standard input one line a step and prints a status
// line after each, until the input ends or the game quits. See Level.Step for the line's words.
using System;
using UnityEngine;

var level = new Level();
string line;
while (!Engine.quit && (line = Console.ReadLine()) != null)
{
    Console.WriteLine(level.Step(line));
}
