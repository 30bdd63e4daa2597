using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene's effects. A spawned effect plays for LifeTime seconds and is then free to be reused.
/// </summary>
public class Pool : MonoBehaviour
{
    [SerializeField]
    GameObject[] Effects;
    [SerializeField]
    float LifeTime = 1;

    List<GameObject> spawned = new List<GameObject>();

    public static void Spawn(int index, Vector3 position)
    {
        Pool pool = FindObjectOfType<Pool>();
        GameObject effect = pool.spawned.Find(e => !e.activeSelf && e.name == pool.Effects[index].name);
        if (effect == null)
        {
            effect = Instantiate(pool.Effects[index], pool.transform);
            effect.name = pool.Effects[index].name;
            pool.spawned.Add(effect);
        }
        effect.transform.position = position;
        effect.SetActive(true);
        pool.StartCoroutine(pool.Free(effect));
    }

    IEnumerator Free(GameObject effect)
    {
        yield return new WaitForSeconds(LifeTime);
        effect.SetActive(false);
    }
}
