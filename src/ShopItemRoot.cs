/*
 * Plain serializable records for shop entries, each holding an id, display text, icon and model
 * names, a price-like value in buy and a category in type.
 */
using System;

[System.Serializable]
public class ShopItem
{
    public int id { get; set; }
    public string descript { get; set; }
    public string icon { get; set; }
    public string model { get; set; }
    public int buy { get;set;}
    public int type { get; set; }

}

/// <summary>
/// CJ object
/// </summary>
[System.Serializable]
public class CjItem
{
    public int id { get; set; }
    public string descript { get; set; }
    public string icon { get; set; }
    public string bg { get; set; }
    public string model { get; set; }
    public string pic { get; set; }
    public string maskscale { get; set; }
    public string uv_params { get; set; }
    public string scale { get; set; }
    public string rgba { get; set; }
    public int buy { get; set; }
    public int type { get; set; }
}
