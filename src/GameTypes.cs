using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The single player modes. The easy screen plays English and the hard one Game, each with its own
/// tutorial doodle; no screen plays Easy. Foto uses photos (with a bigger explosion on a good click).
/// </summary>
public enum GameType
{
	Easy,
	Game,
	English,
	Foto
}

/// <summary>
/// How the player got into the current game: a bought pack, the free pack of the day, paid with
/// coins, by watching an ad, or the mix of packs.
/// </summary>
public enum GameAccessType
{
	Purchased,
	FreeOfDay,
	Coin,
	Ads,
	Mix
}

/// <summary>
/// Global settings edited on the GameController.
/// </summary>
[System.Serializable]
public class Global_Values
{
	/// <summary>
	/// TTS locale for each language, in the game language order (pt, en, es, fr, de, it).
	/// </summary>
	public List<string> speechLang;
	/// <summary>
	/// Index of the language the words are played in.
	/// </summary>
	public int gameLanguage;
	/// <summary>
	/// Coins the player has before anything was saved.
	/// </summary>
	public int StartCoins;
	/// <summary>
	/// Coins earned per point at the end of a game.
	/// </summary>
	public float CoinsMultiplier;
	/// <summary>
	/// Coins given for rating the app.
	/// </summary>
	public int coinsToEarnRate;
}

/// <summary>
/// Store data of one product, filled from the IAP product list.
/// </summary>
[System.Serializable]
public struct PackInfo
{
	public string id;
	public string productId;
	public string description;
	public string price;
	public string priceLocalized;
	public string priceCurrencyCode;
	public string title;
	public ProductType type;
	/// <summary>
	/// True once the info came from the store.
	/// </summary>
	public bool available;
}

/// <summary>
/// One pack as shown on the home screen.
/// </summary>
[System.Serializable]
public class PacksOrder
{
	/// <summary>
	/// The pack's product id (Packs.prodId), also the PlayerPrefs key that marks it as bought.
	/// </summary>
	public string name;
	/// <summary>
	/// The pack's object name, like pack01.
	/// </summary>
	public string packName;
	public Sprite packImage;
	public Sprite packImageStore;
}

/// <summary>
/// One doodle of a pack: its word in every language and its sprite.
/// </summary>
[System.Serializable]
public class AssetCategory
{
	/// <summary>
	/// One word per language in the order pt, en, es, fr, de, it. Index 0 is also the key that
	/// identifies the doodle; keys ending with '*' are skipped when items are picked at random
	/// from a pack.
	/// </summary>
	public List<string> localized_name;
	public Sprite img;
}
