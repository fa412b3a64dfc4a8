using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
    /// <summary>
    /// The diamond store's objects: the top bar (back, ad, diamond label), the three packs and the
    /// inactive gem effect.
    /// </summary>
    static partial void BuildBuyLayer(GameObject buyLayer)
    {
        foreach (string b in new[] { "img_top/btn_back", "img_top/btn_adv", "center/img_center/btn_200", "center/img_center/btn_500", "center/img_center/btn_900" })
            Btn(buyLayer, b);
        Node(buyLayer, "img_top/txt_diamond").AddComponent<Text>();
        buyLayer.AddComponent<BuyLayer>().getDiamondEffect = Node(buyLayer, "getDiamondEffect", false);
    }
}
