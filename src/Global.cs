/*
 * Keeps the game's shared state in static fields that the scene scripts read and write, and loads
 * the shop and scene item lists from JSON text assets. Parse must run before any code indexes
 * shopList or cjList, which stay null until then.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
public class Global {
	public static int count;
	public static int gCount;
	public static int diamond_count;
	public static int moveCount;

	public static int countTime;

	public static bool runTag;
	public static bool rotateTag = true;
	public static bool colliderTag = true;
	public static int score;
	public static bool bCamera = false;
	public static int cur_equip_shopId;
	public static int cur_equip_cjId;


	public static int resumeCount;
	public static bool resumeTag = false;
	public static int resumeDia;
	public static bool  shopTag = false;
	public static bool dead_restart;

	public static bool login;

	public static List<ShopItem> shopList;
	public static List<CjItem> cjList;

	/// <summary>
	/// Each list comes from a TextAsset under Resources, is decoded as UTF-8, and is then
	/// deserialized by Newtonsoft.
	/// </summary>
	public static void Parse() {
		TextAsset fileTxt = (TextAsset)Resources.Load("config/shop");
		string json = Encoding.UTF8.GetString(fileTxt.bytes);//处理字符编码问题
		shopList = JsonConvert.DeserializeObject<List<ShopItem>>(json);

		TextAsset fileTxt1 = (TextAsset)Resources.Load("config/scene");
		string json1 = Encoding.UTF8.GetString(fileTxt1.bytes);//处理字符编码问题
		cjList = JsonConvert.DeserializeObject<List<CjItem>>(json1);
	}
}
