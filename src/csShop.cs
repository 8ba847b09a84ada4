using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sells the items (0 double score, 1 slow motion, 2 kill all) for coins; counts are kept in
/// PlayerPrefs.
/// </summary>
public class csShop : MonoBehaviour
{
	public static csShop _instance = null;
	
	public int[] _itemsPrices;
	public Text[] _textItemsCount;
	
	private void Awake()
	{
		_instance = this;
	}
	
	private void Start()
	{
		UpdateTexts();
	}
	
	public int GetItemCount(int _index)
	{
		return PlayerPrefs.GetInt("item"+_index,0);
	}
	
	public void SetItemCount(int _index, int _value)
	{
		PlayerPrefs.SetInt("item"+_index,_value);
		UpdateTexts();
	}
	
	// With too few coins nothing changes
	public void BuyItem(int _index)
	{
		int _coins = csApplication.GetCoins();
		if(_coins>=_itemsPrices[_index])
		{
			csApplication.SetCoins(_coins-_itemsPrices[_index]);
			SetItemCount(_index,GetItemCount(_index)+1);
		}
	}
	
	public void UpdateTexts()
	{
		if(csGUI._gui)
		{
			csGUI._gui.SetTextCoins(csApplication.GetCoins());
		}
		for(int i=0;i<_textItemsCount.Length;i++)
		{
			_textItemsCount[i].text = ""+GetItemCount(i);
		}
	}
}
