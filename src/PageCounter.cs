/*
 * Counts trigger entries by objects listed in CollidableObjects and shows the total as count/max
 * on a TextMesh, restarting from initialPageCount on every enable.
 */
using UnityEngine;

public class PageCounter : MonoBehaviour
{
    public int maxPageCount = 6000;
    public TextMesh TextComponent;

    private int pageCount;
    public int initialPageCount;

    public System.Collections.Generic.List<GameObject> CollidableObjects;

    private void OnEnable()
    {
        pageCount = initialPageCount;
        ChangePageCount();
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (!CollidableObjects.Contains(collider.gameObject))
        {
            return;
        }
        pageCount++;
        ChangePageCount();
    }

    void ChangePageCount()
    {
        // With a max of 6000, the entry after 6000 wraps the count to 0, shown as 0/6000.
        if (pageCount > maxPageCount)
        {
            pageCount = 0;
        }
        TextComponent.text = pageCount.ToString() + "/" + maxPageCount.ToString();
    }
}
