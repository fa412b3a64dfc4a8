using System;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// Pages of a scroll view's content, pageWidth apart from 0 leftwards; reports the page nearest the
/// content's place whenever it changes, and snaps to it when a drag ends.
/// </summary>
public class PageView : MonoBehaviour, IEndDragHandler
{
    public RectTransform content;
    public float pageWidth = 142;
    public int pageCount = 1;
    public Action<int> OnPageChanged;
    int currentPage;

    int NearestPage()
    {
        return Mathf.RoundToInt(Mathf.Clamp(-content.localPosition.x / pageWidth, 0, pageCount - 1));
    }

    void Update()
    {
        int page = NearestPage();
        if (page != currentPage)
        {
            currentPage = page;
            if (OnPageChanged != null)
                OnPageChanged(page);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        content.DOLocalMoveX(-NearestPage() * pageWidth, 0.3f);
    }
}
