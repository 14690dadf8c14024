using System;

//The start: `dotnet run --project example` starts a new game, `-- continue` goes on with the saved one.
var scene = new Scene(args.Length == 0 || args[0] != "continue");
Console.WriteLine(scene.print());
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
    Console.WriteLine(scene.command(line) ? scene.print() : "commands: up down left right item1 item2 item3 tap M N close quit");
