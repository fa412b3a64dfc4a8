using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Horizontal list of a scroll view: one cell per entry, made from the inactive cell template,
/// named by its index and laid 142 apart along content; SetItemCall fills each cell with its index.
/// </summary>
public class TableView : MonoBehaviour
{
    public int viewCount;
    public RectTransform content;
    public GameObject cell;
    public Action<GameObject, int> SetItemCall;
    List<GameObject> cells = new List<GameObject>();

    public void InitList(int count)
    {
        while (cells.Count > count)
        {
            // Hidden at once, as Destroy only takes effect at the end of the frame.
            GameObject ob = cells[cells.Count - 1];
            cells.RemoveAt(cells.Count - 1);
            ob.SetActive(false);
            Destroy(ob);
        }
        while (cells.Count < count)
        {
            GameObject ob = Instantiate(cell, content);
            ob.name = cell.name + cells.Count;
            ob.transform.localPosition = new Vector3(cells.Count * 142, 0, 0);
            cells.Add(ob);
        }
    }

    public void ReLoad(int count)
    {
        InitList(count);
        for (int i = 0; i < count && SetItemCall != null; i++)
            SetItemCall(cells[i], i);
    }

    public int IndexOf(GameObject ob)
    {
        return cells.IndexOf(ob);
    }
}
