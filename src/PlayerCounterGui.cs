using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The ids still in the match, and how many they are.
/// </summary>
public class PlayerCounterGui : MonoBehaviour
{
    public List<int> counts = new List<int>();
    public bool win;
    [SerializeField]
    Text text;

    public void Add(int id)
    {
        if (!counts.Contains(id))
        {
            counts.Add(id);
        }
        text.text = counts.Count.ToString();
    }

    public void Del(int id)
    {
        counts.Remove(id);
        text.text = counts.Count.ToString();
    }
}
