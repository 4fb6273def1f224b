/*
 * Exposes the last-awakened instance statically and finds the pack order entry whose packName
 * equals the given id.
 */
using UnityEngine;
using System.Collections.Generic;

public class HomePacks : MonoBehaviour
{
	public static HomePacks instance;

	public List<PacksOrder> _HomePackOrder;

    private void Awake()
	{
		instance = this;
    }

	public PacksOrder getPackOrderById(string id)
	{
		// A new default PacksOrder is returned when nothing matches.
		PacksOrder retorno = new PacksOrder();
		for(int i =0; i<_HomePackOrder.Count; i++)
		{
            if(_HomePackOrder[i].packName == id){
                retorno = _HomePackOrder[i];
                break;
            }
		}

		return retorno;
	}
}
