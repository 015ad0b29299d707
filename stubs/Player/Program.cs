// Stand-in for Unity's player: builds the scene, calls Awake and Start, then Update about every
// 100 ms. A typed line naming a button clicks it; after every line, an empty one too, the screen is
// printed. The end of input ends the program.
using System;
using System.Collections.Concurrent;
using System.Threading;

var scene = new Scene();
scene.Send("Awake");
scene.Send("Start");
var lines = new BlockingCollection<string>();
new Thread(() =>
{
    string line;
    while ((line = Console.ReadLine()) != null)
    {
        lines.Add(line.Trim());
    }
    lines.CompleteAdding();
}) { IsBackground = true }.Start();
while (!lines.IsCompleted)
{
    scene.Send("Update");
    while (lines.TryTake(out var line))
    {
        if (line.Length > 0 && !scene.Click(line))
        {
            Console.WriteLine("没有这个按钮：" + line);
        }
        Console.WriteLine(scene.Screen());
    }
    Thread.Sleep(100);
}
