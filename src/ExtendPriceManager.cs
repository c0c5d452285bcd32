/*
 * Lazily created singleton that caches extension prices by extension count, filled from a server
 * JSON list and read with GetExtendPrice.
 */
using System.Collections.Generic;
using LitJson;

public class ExtendPriceManager {

	private static ExtendPriceManager _instance;
    public static ExtendPriceManager Instance
	{
		get
		{
			if( _instance == null ) 
			{
                _instance = new ExtendPriceManager();
			}
			return _instance;
		}		
	}

    Dictionary<int, int> extendPriceDic = new Dictionary<int, int>();

	public void SetExtendPrice( JsonData extendList )
	{
		for( int i = 0; i < extendList.Count; ++i )
		{
			JsonData eachJson = extendList[i];

            int exten_count = int.Parse(eachJson[Param.EXTEN_COUNT].ToString());
            int exten_cash = int.Parse(eachJson[Param.EXTEN_CASH].ToString());

            // A repeated count overwrites the earlier price, so later calls merge into the cache
            // instead of failing.
            if (extendPriceDic.ContainsKey(exten_count))
            {
                extendPriceDic[exten_count] = exten_cash;
            }
            else 
            { 
                extendPriceDic.Add(exten_count, exten_cash);
            }
		}
	}

    public int GetExtendPrice(int extendLevel)
    {
        // An extension level that was never loaded throws KeyNotFoundException.
        return extendPriceDic[extendLevel];
    }
}
