// Starts the arena with two players and plays a short match; see Match.
using UnityEngine;

UnityEngine.Random.InitState(1);
Arena arena = Arena.Build(("Red", Color.red), ("Blue", Color.blue));
Match.Play(arena, line => System.Console.WriteLine("== " + line));
