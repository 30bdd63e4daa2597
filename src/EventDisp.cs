using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The match's event feed: the latest lines, newest last.
/// </summary>
public class EventDisp : MonoBehaviour
{
    public static EventDisp instance;
    [SerializeField]
    Text text;
    [SerializeField]
    int lines = 4;

    void Awake()
    {
        instance = this;
    }

    public void ShowEvent(string line)
    {
        string[] shown = (text.text + "\n" + line).Trim('\n').Split('\n');
        text.text = string.Join("\n", shown.Skip(shown.Length - lines));
    }
}
