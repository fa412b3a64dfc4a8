using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
    /// <summary>
    /// The shop layer's objects: the top bar, the craft and scene carousels (TableView, content and
    /// an inactive cell template each), the cost tips, the buy buttons, the page marks of the craft
    /// carousel and the gem effect. The shop's local units are pixels of a 720-wide screen with the
    /// origin in its middle, as seen by the shop's own orthographic camera.
    /// </summary>
    static partial void BuildShopLayer(GameObject shopLayer)
    {
        Engine.Hosts["cgi.im.qq.com"] = TimeService.Answer;
        Transform shop = shopLayer.transform;
        Camera c = ShopUi("ShopCamera", shop, 0, 0).AddComponent<Camera>();
        c.transform.localPosition = new Vector3(0, 0, -10);
        c.orthographic = true;
        c.orthographicSize = 360f * Screen.height / Screen.width;

        Transform top = ShopUi("img_top", shop, 0, 580).transform;
        ShopUi("btn_back", top, -300, 0).AddComponent<Button>();
        Transform diamond = ShopUi("Diamond", top, 220, 0).transform;
        ShopUi("txt_diamond", diamond, 0, 0).AddComponent<Text>();
        ShopUi("btn_add", diamond, 90, 0).AddComponent<Button>();

        Transform center = ShopUi("img_center", shop, 0, 0).transform;
        Image tips = ShopUi("Tips", center, 0, -500).AddComponent<Image>();
        tips.sprite = Resources.Load<Sprite>("sprite/shop/tips");
        tips.color = new Color(1, 1, 1, 0);
        ShopTip(center, "img_yuankuang", "score", 20).AddComponent<Image>();
        ShopTip(center, "btn_buy", "txt_diamond", 20).AddComponent<Button>();
        ShopTip(center, "img_yuankuangCj", "score", -400).AddComponent<Image>();
        ShopTip(center, "btn_buycj", "txt_diamond", -400).AddComponent<Button>();

        // Cell i of a carousel sits 142 i from its content, so with the content at 0 cell 2 lands
        // at 292 on the screen, in the centre band (230..355) of the item scripts.
        GameObject view = ShopCarousel(center, "ScrollView", 200);
        shopItemControl item = view.GetComponent<TableView>().cell.AddComponent<shopItemControl>();
        item.c = c;
        item.pageView = view;
        item.content = view.GetComponent<TableView>().content;
        GameObject viewCj = ShopCarousel(center, "ScrollView_cj", -220);
        CjItemControl itemCj = viewCj.GetComponent<TableView>().cell.AddComponent<CjItemControl>();
        itemCj.c = c;
        itemCj.pageView = viewCj;
        itemCj.content = viewCj.GetComponent<TableView>().content;

        // One page per craft from entry 2 (centred at content 0) to the last before the two blanks.
        Global.Parse();
        PageView pages = view.AddComponent<PageView>();
        pages.content = item.content;
        pages.pageCount = Global.shopList.Count - 4;
        GameObject marks = ShopUi("PageMark", center, 0, 60);
        PageViewMark mark = marks.AddComponent<PageViewMark>();
        mark.toggleGroup = marks.AddComponent<ToggleGroup>();
        GameObject dot = ShopUi("toggle", marks.transform, 0, 0);
        mark.togglePrefab = dot.AddComponent<Toggle>();
        mark.togglePrefab.group = mark.toggleGroup;
        dot.SetActive(false);
        mark.pageView = pages;
        mark.count = pages.pageCount;

        GameObject effect = ShopUi("getDiamondEffect", shop, 220, 520);
        effect.SetActive(false);
        shopLayer.AddComponent<shopLayerControl>().getDiamondEffect = effect;
    }

    static GameObject ShopUi(string name, Transform parent, float x, float y)
    {
        GameObject ob = new GameObject(name, typeof(RectTransform));
        ob.transform.SetParent(parent, false);
        ob.transform.localPosition = new Vector3(x, y, 0);
        return ob;
    }

    // A hidden cost tip or buy button with its Text child.
    static GameObject ShopTip(Transform center, string name, string text, float y)
    {
        GameObject ob = ShopUi(name, center, 0, y);
        ShopUi(text, ob.transform, 0, 0).AddComponent<Text>();
        ob.SetActive(false);
        return ob;
    }

    static GameObject ShopCarousel(Transform center, string name, float y)
    {
        GameObject view = ShopUi(name, center, -352, y);
        TableView table = view.AddComponent<TableView>();
        table.content = ShopUi("content", view.transform, 0, 0).GetComponent<RectTransform>();
        table.cell = ShopUi("item", view.transform, 0, 0);
        table.cell.AddComponent<Button>();
        GameObject goods = ShopUi("img_goods", table.cell.transform, 0, 0);
        goods.AddComponent<Image>();
        ShopUi("img_lock", goods.transform, 0, 0).AddComponent<Image>().sprite = Resources.Load<Sprite>("sprite/shop/lock");
        table.cell.SetActive(false);
        return view;
    }
}
