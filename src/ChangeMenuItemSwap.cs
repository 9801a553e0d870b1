/*
 * Shows one object at a time out of items for a hair, outfit or lips choice, starting at the index
 * saved in PlayerPrefs, and reports each change to GameControl. A pointer press always advances
 * one item. If the press turns into a drag, the end of the drag moves once more: forward if the
 * pointer ended to the right of the press, back if it ended to the left. Because the press already
 * advanced, a left drag lands on the item shown before the press, and a right drag lands two items
 * on.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ChangeMenuItemSwap : MonoBehaviour, IPointerDownHandler,IEndDragHandler
{
    /// <summary>
    /// Index into items of the object now shown, kept within 0 to items.Length - 1 by the
    /// wrap-around in NextItem and PreviousItem.
    /// </summary>
    int currentItem;
    public GameObject[] items;

    public bool isHair;
    public bool isOutfit;
    public bool isLips;

    /// <summary>
    /// Pointer x recorded at press time, compared in OnEndDrag to pick the direction.
    /// </summary>
    float startX;

	void Start () {
        // The flags are checked in the order hair, outfit, lips. If none is set, the index stays
        // 0. GetInt returns 0 for a missing key, so a first run shows item 0. A saved index of
        // items.Length or more throws below.
        if (isHair)
        {
            currentItem = PlayerPrefs.GetInt("lastUsedHair");
        }
        else if (isOutfit)
        {
            currentItem = PlayerPrefs.GetInt("lastUsedOutfit");
        }
        else if (isLips)
        {
            currentItem = PlayerPrefs.GetInt("lastUsedLips");
        }
        // Every item is hidden first so that only the saved one ends up active.
        for (int i = 0; i < items.Length; i++)
        {
            items[i].SetActive(false);
        }
        items[currentItem].SetActive(true);
	}
	
    public void OnPointerDown(PointerEventData eventData)
    {
        startX = eventData.position.x;
        NextItem();
    }

    void NextItem()
    {
        items[currentItem].SetActive(false);
        currentItem++;
        // Wraps past the end, so with 3 items index 2 goes to 3 and then to 0.
        if (currentItem >= items.Length)
        {
            currentItem = 0;
        }
        items[currentItem].SetActive(true);

        if (isHair)
        {
            GameControl.Instance.ChangeHair(currentItem);
        }
        else if (isOutfit)
        {
            GameControl.Instance.ChangeOutfit(currentItem);
        }
        else if (isLips)
        {
            GameControl.Instance.ChangeLips(currentItem);
        }
    }
    void PreviousItem()
    {
        items[currentItem].SetActive(false);
        currentItem--;
        // Wraps before the start, so with 3 items index 0 goes to -1 and then to 2.
        if (currentItem < 0)
        {
            currentItem = items.Length -1;
        }
        items[currentItem].SetActive(true);

        if (isHair)
        {
            GameControl.Instance.ChangeHair(currentItem);
        }
        else if (isOutfit)
        {
            GameControl.Instance.ChangeOutfit(currentItem);
        }
        else if (isLips)
        {
            GameControl.Instance.ChangeLips(currentItem);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Screen x grows to the right, so ending right of the press moves forward. An unchanged x
        // also moves forward.
        if (eventData.position.x > startX)
        {
            NextItem();
        }
        else if(eventData.position.x < startX)
        {
            PreviousItem();
        }else
        {
            NextItem();
        }
    }
}
