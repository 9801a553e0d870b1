// Stand-in for the page-curl book that the chapter menu is drawn in: it counts the pages it turns.
using UnityEngine;

public class AutoFlip : MonoBehaviour
{
    public static AutoFlip Instance;
    public int page;

    void Awake()
    {
        Instance = this;
    }

    public void FlipRightPage()
    {
        page++;
        Debug.Log("Book flipped to page " + page);
    }
}
