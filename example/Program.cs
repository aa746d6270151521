using System;
using UnityEngine;

Scenes.Start();
Host.Run(3f);
Console.WriteLine("scene: " + Application.loadedLevelName);
