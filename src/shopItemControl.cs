using UnityEngine;
using DG.Tweening;
using System;
using UnityEngine.UI;

/// <summary>
/// Per-item carousel behaviour: sizes the item by its screen position and scrolls tapped side items
/// toward the centre.
/// </summary>
public class shopItemControl : MonoBehaviour {
	public Camera c;
	Transform img_goods;
	public GameObject pageView;
	public RectTransform content;
    Vector2 screen = Vector2.zero;
	// Use this for initialization
	void Start () {
        // Screen positions are measured against a 720-wide reference; each threshold is scaled by
        // Screen.width/720, e.g. 355 becomes 710 on a 1440-wide screen.
        screen = c.WorldToScreenPoint(transform.position);
        img_goods = transform.Find("img_goods");
        transform.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            screen = c.WorldToScreenPoint(transform.position);
            Debug.Log("ddddd");
            // Exact float compares against the scales that LateUpdate assigns, so a tap only
            // scrolls the carousel when the item sits at one of those two sizes.
            if (img_goods.localScale.x== 0.55f) {
                if (screen.x > 355 * (Screen.width / 720f))
                {
                    // 142 is one slot width, so a side item at 0.55 scroll one slot toward centre;
                    // edge items at 0.45 scroll two (284), counted from the slot nearest the
                    // content, so a tap during a scroll still ends on a slot.
                    content.DOLocalMoveX(Mathf.Round(content.localPosition.x / 142) * 142 - 142, 0.5f);
                    
                }
                else if (screen.x < 230 * (Screen.width / 720f))
                {
                    content.DOLocalMoveX(Mathf.Round(content.localPosition.x / 142) * 142 + 142, 0.5f);
                }
            }
            if (img_goods.localScale.x == 0.45f)
            {
                if (screen.x > 567 * (Screen.width / 720f))
                {
                    content.DOLocalMoveX(Mathf.Round(content.localPosition.x / 142) * 142 - 284, 0.5f);

                }
                else if (screen.x < 71 * (Screen.width / 720f))
                {
                    content.DOLocalMoveX(Mathf.Round(content.localPosition.x / 142) * 142 + 284, 0.5f);
                }
            }

        });
    }
    private void LateUpdate()
    {
        screen = c.WorldToScreenPoint(transform.position);
        // Bands, in 720-wide units: outside 71..567 is the edge size 0.45, 71..230 and 355..567
        // are the side size 0.55, and 230..355 is the centre at 0.7; exact boundary values match
        // no branch and keep the previous scale.
        if (screen.x < 71* (Screen.width / 720f) || screen.x > 567f * (Screen.width / 720f)) {
            img_goods.localScale = new Vector3(0.45f, 0.45f, 1f);
        }
        else if((screen.x > 71f*(Screen.width/720f) && screen.x < 230*(Screen.width / 720f)) || (screen.x > 355 * (Screen.width / 720f) && screen.x < 567 * (Screen.width / 720f)))
        {
            img_goods.localScale = new Vector3(0.55f, 0.55f, 1f);
        }
        else if (screen.x > 230 * (Screen.width / 720f) && screen.x < 355 * (Screen.width / 720f))
        {
            img_goods.localScale = new Vector3(0.7f, 0.7f, 1f);
            // Whatever item sits in the centre band is re-selected every frame, so the shop panel
            // shows its cost or equips it just by scrolling.
            int i = pageView.GetComponent<TableView>().IndexOf(this.transform.gameObject);
            pageView.transform.parent.parent.GetComponent<shopLayerControl>().DisplayPointsOrBuy(this.transform.gameObject,i);
        }
    }
}
