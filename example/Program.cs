// The host's part, what the Unity player does: builds the scenes, loads one, runs frames of 1/30 s,
// prints the log as it runs and, at the end, the text of every active Text and InputField.
// dotnet run --project example -- [scene] [seconds] [Key=int ...]
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

string[] plain = args.Where(a => !a.Contains('=')).ToArray();
Scenes.Setup();
foreach (string pref in args.Where(a => a.Contains('=')))
{
    PlayerPrefs.SetInt(pref.Split('=')[0], int.Parse(pref.Split('=')[1]));
}
Engine.Load(plain.Length > 0 ? plain[0] : "Loading");
Engine.Run(plain.Length > 1 ? float.Parse(plain[1], CultureInfo.InvariantCulture) : 10);
foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
{
    Console.WriteLine(text.name + ": " + text.text.Replace("\n", " | "));
}
foreach (InputField field in UnityEngine.Object.FindObjectsOfType<InputField>())
{
    Console.WriteLine(field.name + " (field): " + field.text);
}
