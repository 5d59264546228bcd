/*
 * Builds a list of buttons from strings. Each item is a clone of ListItemPrefab whose UIButton
 * gets its index as Id and the string as its header, and OnLocationPressed forwards a pressed
 * index to ItemSelectedEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class ItemSelected : UnityEvent<int>
{
}


public class UIListManager : MonoBehaviour
{
    public UnityEngine.GameObject ListItemPrefab;
    public List<UnityEngine.GameObject> Locations;
    public UnityEngine.Transform LocationParent;
    public bool CreateListOnStart = false;
    public ItemSelected ItemSelectedEvent;

    public void OnLocationPressed(int id)
    {
        ItemSelectedEvent.Invoke(id);
    }

    public void CreatelocationList(List<string> ButtonList)
    {
        //reset list first
        ResetList();
        // An empty list only clears the old items. The prefab needs a UIButton with a
        // ButtonHeader, or the lines below throw.
        for (int i = 0; i < ButtonList.Count; i++)
        {
            GameObject ItemObj = Instantiate(ListItemPrefab);
            // Assigning transform.parent keeps the world position, so scale and local position are
            // reset after reparenting.
            ItemObj.transform.parent = LocationParent;
            ItemObj.transform.localScale = Vector3.one;
            ItemObj.transform.localPosition = Vector3.zero;
            ItemObj.gameObject.SetActive(true);
            Locations.Add(ItemObj);
            UIButton ItemButton = ItemObj.GetComponent<UIButton>();
            // Id is the string's index, e.g. the third entry gets 2.
            ItemButton.Id = i;
            ItemButton.ButtonHeader.text = ButtonList[i];
        }

    }

    /// <summary>
    /// Clears only objects in Locations; items made by CreatelocationList are added there, so
    /// a reset removes them.
    /// </summary>
    public void ResetList()
    {
        //delete all UI objects
        foreach (GameObject LocationUIObj in Locations)
        {
            Destroy(LocationUIObj);
        }
        Locations.Clear();
    }

    void Start()
    {

        if (CreateListOnStart)
        {
            Invoke("CreatelocationList", 1);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
