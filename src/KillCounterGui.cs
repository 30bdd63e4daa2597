/*
 * Kill counter display: the static Add and Del change count by one and rewrite the Text, using the
 * instance that Awake registers.
 */
using UnityEngine;
using UnityEngine.UI;

public class KillCounterGui : MonoBehaviour {

	static KillCounterGui instance;
	[SerializeField]
	Text text;
	private void Awake()
	{
		instance = this;
	}
	public int count = 0;
    public GameObject NewRecord;
    public Text ModeText;

    bool isMode3;
    int lastRecord;
	public static void Add()
	{
		// Add falls back to a scene search when no instance is registered; Del has no fallback and
		// needs Awake to have run.
		if (instance == null)
		{
			instance = FindObjectOfType<KillCounterGui>();
		}

		instance.count++;
		instance.text.text = instance.count.ToString();
    }
	public static void Del()
	{
		instance.count--;
		instance.text.text = instance.count.ToString();
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
