using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class CjItemControl : MonoBehaviour {
	public Camera c;

	private Transform img_goods;

	private Vector2 screen = Vector2.zero;

	public GameObject pageView;
	public RectTransform content;

	void Start() {
		screen = c.WorldToScreenPoint (this.transform.position);

		img_goods = transform.Find ("img_goods");

		transform.GetComponent<Button> ().onClick.AddListener (delegate() {
			 screen = c.WorldToScreenPoint (this.transform.position);
			Debug.Log("ddddd");
			// Exact float comparison works because LateUpdate assigns these scales as literal
			// values. A 0.55 item moves the content by one step of 142 and a 0.45 item by 284 from
			// the step nearest the content, which brings the tapped item towards the middle band.
			if(img_goods.localScale.x==0.55f)
			{
				// The bands are set on a 720-wide layout and scaled by Screen.width/720; on a
				// 1080-wide screen the 355 edge becomes 532.5.
				if (screen.x > 355*(Screen.width/720f))
					content.DOLocalMoveX( Mathf.Round(content.localPosition.x / 142) * 142 - 142, 0.5f);
				else if (screen.x < 230*(Screen.width/720f))
					content.DOLocalMoveX(Mathf.Round(content.localPosition.x / 142) * 142 + 142, 0.5f);
			}
			if(img_goods.localScale.x==0.45f)
			{
				if (screen.x > 567*(Screen.width/720f))
					content.DOLocalMoveX( Mathf.Round(content.localPosition.x / 142) * 142 - 284, 0.5f);
				else if (screen.x < 71*(Screen.width/720f))
					content.DOLocalMoveX(Mathf.Round(content.localPosition.x / 142) * 142 + 284, 0.5f);
			}
			
			
		});
	}

	void LateUpdate () {
		
		screen = c.WorldToScreenPoint (this.transform.position);

		// Three size bands: outer edges 0.45, inner bands 0.55, centre 230-355 gets 0.7. Points
		// exactly on a boundary, such as 71 or 230, match no band and keep their last scale.
		if (screen.x < 71 * (Screen.width / 720f) || screen.x > 567 * (Screen.width / 720f)) {

			img_goods.localScale = new Vector3 (0.45f, 0.45f, 1);
		} else if((screen.x > 71 * (Screen.width / 720f) && screen.x < 230 * (Screen.width / 720f))
			|| (screen.x > 355*(Screen.width/720f) && screen.x <567*(Screen.width/720f))){
			img_goods.localScale = new Vector3 (0.55f, 0.55f, 1);
		} else if(screen.x >230 * (Screen.width / 720f) && screen.x<355*(Screen.width/720f))
		{
			img_goods.localScale = new Vector3 (0.7f, 0.7f, 1);
			// Every frame the centred item reports itself to the shop as the scene to buy.
			int index = pageView.GetComponent<TableView> ().IndexOf (this.gameObject);
			pageView.transform.parent.parent.GetComponent<shopLayerControl> ().DisplayBuyCj (this.gameObject, index);
		}
	}
}
