// The start: builds the scene, then runs the frame loop on the lines typed on standard input and
// prints the screen after each, until Escape or the end of input.
using System;
using System.Linq;

Game game = new Game(args.Contains("--gizmos"));
string line;
while (!game.m_quit && (line = Console.ReadLine()) != null)
{
    Console.Write(game.play(line));
}
