/*
 * Follow-up popup: OpenInstagram hides it and repeats InstagramLike.PressInstagram, which pays the
 * reward on that press; Later only hides it.
 */
using UnityEngine;

public class InstagramPanel : MonoBehaviour {

    [SerializeField]
    InstagramLike instagramLike;
    public void OpenInstagram()
    {
        gameObject.SetActive(false);
        instagramLike.PressInstagram();
    }
    public void Later()
    {
        gameObject.SetActive(false);
    }
}
